/*
 * Builds a request to choose a role after a server merge, carrying the 64-bit role id, the account
 * and a verify string. The binary and text methods all use the same order: optional ID, base
 * members, then login_id, pAccount and pVerify.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求选择合服后的角色
    /// </summary>
    public class C2A_ChooseMergePlayer : ProtocolBase
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public Int64 login_id = 0;

        /// <summary>
        /// 账号
        /// </summary>
        public string pAccount = string.Empty;

        /// <summary>
        /// 验证码
        /// </summary>
        public string pVerify = string.Empty;

        public C2A_ChooseMergePlayer()
        {
            // Sets the code that DefaultPack writes when packID is true.
            ID = ProtocolID.C2A_ChooseMergePlayer;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// With packID true the ID takes the first 4 bytes, so the reader must pass unpackID
			// true as well.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The 8-byte role id comes first, followed by two length-prefixed strings.
			packer.Pack_int64(login_id);//角色ID
			packer.Pack_string(pAccount);//账号
			packer.Pack_string(pVerify);//验证码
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
            // UnpackedIndex records the bytes consumed, including the ID when it was read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();//角色ID
			pAccount = Unpacker.Get_string();//账号
			pVerify = Unpacker.Get_string();//验证码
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
			// The role id is written in hexadecimal; for example, 4096 gives "1000,".
			formatString += login_id.ToString("x") + ",";//角色ID
			formatString += pAccount + ",";//账号
			formatString += pVerify + ",";//验证码
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text returns true without changing any field.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are parsed in the same order DefaultToString writes them, and the first
			// failure returns false.
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//角色ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pAccount))//账号
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pVerify))//验证码
				return false;

            return true;
        }
    }
}
