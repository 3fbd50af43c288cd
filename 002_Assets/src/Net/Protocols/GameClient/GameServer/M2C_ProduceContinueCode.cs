/*
 * Returns the outcome of a request for a continue code: a result byte, the code string and a
 * 64-bit deadline value. The three fields follow the base members in this order in the binary form
 * and in the comma-separated text form. The result and the deadline print in hex, while the code
 * string is printed as it is.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 产生继续码返回
    /// </summary>
    public class M2C_ProduceContinueCode : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte cResultType = 0;

        /// <summary>
        /// 继续码
        /// </summary>
        public string pPassword = string.Empty;

        /// <summary>
        /// 期限
        /// </summary>
        public long lDeadLine = 0;

        public M2C_ProduceContinueCode()
        {
            ID = ProtocolID.M2C_ProduceContinueCode;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID is included only when packID is true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(cResultType);//结果
			// The string sits between two fixed-size values, so the deadline can only be found
			// after the string has been decoded.
			packer.Pack_string(pPassword);//继续码
			packer.Pack_int64(lDeadLine);//期限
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
            // UnpackedIndex records how far decoding went in UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResultType = Unpacker.Get_byte();//结果
			pPassword = Unpacker.Get_string();//继续码
			lDeadLine = Unpacker.Get_int64();//期限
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
			formatString += cResultType.ToString("x") + ",";//结果
			// pPassword is added as it is, with no hex encoding or braces.
			formatString += pPassword + ",";//继续码
			// lDeadLine prints in hex, so 4096 gives "1000,".
			formatString += lDeadLine.ToString("x") + ",";//期限
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text returns true and leaves the fields as they were.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Text up to and past the first "}," after the base group is dropped before the
				// fields are parsed.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cResultType))//结果
				return false;
			
			// The string is parsed after the result byte and before the deadline, as
			// DefaultToString wrote them.
			if (!ProtocolBase.ParseString(ref p, ref pPassword))//继续码
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lDeadLine))//期限
				return false;
			
            return true;
        }
    }
}
