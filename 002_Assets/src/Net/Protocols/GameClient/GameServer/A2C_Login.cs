/*
 * Carries a login reply holding a single 32-bit result value, uAct. It is packed and unpacked in
 * binary, with an optional leading ID, and converted to and from the same comma-separated text
 * form as the other messages.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 登录帐号服务器返回
    /// </summary>
    public class A2C_Login : ProtocolBase
    {
        /// <summary>
        /// 登录结果 (C2A_Login.TYPE)
        /// </summary>
        public uint uAct = 0;

        public A2C_Login()
        {
            ID = ProtocolID.A2C_Login;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The optional 32-bit ID comes before the base members and uAct.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// uAct takes 4 bytes, written after whatever the base writes.
			packer.Pack_uint32(uAct);//登录结果 (C2A_Login.TYPE)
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
            // Records the bytes consumed, so the byte after the reply can be found.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			uAct = Unpacker.Get_uint32();//登录结果 (C2A_Login.TYPE)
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
			// For example, uAct 10 with an empty base part gives "{},a,".
			formatString += uAct.ToString("x") + ",";//登录结果 (C2A_Login.TYPE)
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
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
			
			// After the optional base part, the only field left is uAct, parsed from hexadecimal
			// text.
			if (!ProtocolBase.ParseUInt(ref p, ref uAct))//登录结果 (C2A_Login.TYPE)
				return false;
			
            return true;
        }
    }
}
