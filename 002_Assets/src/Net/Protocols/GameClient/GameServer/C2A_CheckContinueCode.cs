/*
 * Builds a request to check a continue code, made of an account string and a 64-bit code ID.
 * Packing, unpacking, text output and parsing all handle the account first and then the ID, after
 * the optional ID and the base part.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求验证继续码
    /// </summary>
    public class C2A_CheckContinueCode : ProtocolBase
    {
        /// <summary>
        /// 账号
        /// </summary>
        public string Account = string.Empty;

        /// <summary>
        /// 继续码ID
        /// </summary>
        public Int64 lContinueID = 0;

        public C2A_CheckContinueCode()
        {
            ID = ProtocolID.C2A_CheckContinueCode;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The 32-bit ID is written first only when packID is true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The account comes before the ID; for example, Account "ab" takes 4 + 2 bytes and the
			// ID 8 more, 14 bytes after the base members.
			packer.Pack_string(Account);//账号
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
            // Records the bytes consumed, including the optional ID.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			Account = Unpacker.Get_string();//账号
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
			formatString += Account + ",";//账号
			// The ID is written in hexadecimal, so 255 gives "ff,".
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
			// Strips the brace, parses the base part, then moves past the first "}," to reach the
			// account.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Reads the account and then the ID, returning false as soon as either fails.
			if (!ProtocolBase.ParseString(ref p, ref Account))//账号
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lContinueID))//继续码ID
				return false;

            return true;
        }
    }
}
