/*
 * Carries the reply to entering a continue code: a one-byte result, the account token, the code
 * and its 64-bit ID. It uses the same pattern of optional ID, then base members, then its own
 * fields in a fixed order, shared by the binary and text methods.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 输入继续码返回
    /// </summary>
    public class A2C_InputContinueCode : ProtocolBase
    {
        /// <summary>
        /// 结果(0成功,1,2失败)
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 帐号令牌
        /// </summary>
        public string Account = string.Empty;

        /// <summary>
        /// 继续码
        /// </summary>
        public string pPassword = string.Empty;

        /// <summary>
        /// 继续码ID
        /// </summary>
        public long lContinueID = 0;

        public A2C_InputContinueCode()
        {
            ID = ProtocolID.A2C_InputContinueCode;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// When packID is true the 32-bit ID goes first; DefaultUnpack needs the same choice to
			// line up.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The result takes one byte and comes first; the unpacking side relies on this exact
			// order.
			packer.Pack_byte(cResult);//结果(0成功,1,2失败)
			packer.Pack_string(Account);//帐号令牌
			packer.Pack_string(pPassword);//继续码
			packer.Pack_int64(lContinueID);//继续码ID
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // UnpackedIndex is the cursor position after the last field, meaning the total bytes
            // consumed.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//结果(0成功,1,2失败)
			Account = Unpacker.Get_string();//帐号令牌
			pPassword = Unpacker.Get_string();//继续码
			lContinueID = Unpacker.Get_int64();//继续码ID
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// Numbers are written in hexadecimal with no prefix; for example, cResult 2 gives "2"
			// and lContinueID 4096 gives "1000".
			formatString += cResult.ToString("x") + ",";//结果(0成功,1,2失败)
			formatString += Account + ",";//帐号令牌
			formatString += pPassword + ",";//继续码
			formatString += lContinueID.ToString("x") + ",";//继续码ID
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// Removes the leading brace, lets the base parse its part, then skips past the first
			// "}," to reach this class's fields.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are parsed in the same order DefaultToString writes them, and the method
			// stops with false at the first one that fails.
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//结果(0成功,1,2失败)
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref Account))//帐号令牌
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pPassword))//继续码
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lContinueID))//继续码ID
				return false;
			
            return true;
        }
    }
}
