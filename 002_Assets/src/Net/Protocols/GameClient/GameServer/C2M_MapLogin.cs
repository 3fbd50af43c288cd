/*
 * Holds the request to log in to the map server, converting it to and from bytes and text. The
 * request carries a 64-bit role ID, a verification string and a nested DB_NotifyToken. The nested
 * token is packed, unpacked and parsed through the ProtocolBase helpers, so its data sits inside
 * this message right after pVerify.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求登录地图服务器
    /// </summary>
    public class C2M_MapLogin : ProtocolBase
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public Int64 login_id = 0;

        /// <summary>
        /// 验证码
        /// </summary>
        public string pVerify = string.Empty;

        /// <summary>
        /// 推送令牌
        /// </summary>
        public DB_NotifyToken notify_token;

        public C2M_MapLogin()
        {
            ID = ProtocolID.C2M_MapLogin;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_int64(login_id);//角色ID
			packer.Pack_string(pVerify);//验证码
			// The same false flag is passed to GetProtocolBase in UnpackMembers, which keeps
			// packing and unpacking of the nested token matched.
			packer.PackProtocolBase(notify_token, false);//推送令牌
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
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();//角色ID
			pVerify = Unpacker.Get_string();//验证码
			// notify_token is replaced with the value the unpacker returns.
			notify_token = Unpacker.GetProtocolBase<DB_NotifyToken>(false);//推送令牌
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
			formatString += login_id.ToString("x") + ",";//角色ID
			formatString += pVerify + ",";//验证码
			// The token's own ToString output is wrapped in braces, so the text shows it as one
			// nested group after the role ID and the verification string.
			formatString += "{" + notify_token.ToString() + "}" + ",";//推送令牌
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
			
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//角色ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pVerify))//验证码
				return false;
			
			// ParseProtocol fills notify_token through out, so it is assigned whenever this call
			// runs, even if it returns false.
			if (!ProtocolBase.ParseProtocol<DB_NotifyToken>(ref p, out notify_token))//推送令牌
				return false;

            return true;
        }
    }
}
