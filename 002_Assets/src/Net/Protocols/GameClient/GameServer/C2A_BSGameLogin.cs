/*
 * Builds a login request for a channel SDK with game, merchant and server ids, a version, an app
 * key and an access token. Packing writes an optional 32-bit ID, the base members and then these
 * fields in a fixed order; unpacking reads them in that same order. The text form lists the same
 * fields separated by commas, with ints in hexadecimal.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求B站渠道SDK登录账号服务器
    /// </summary>
    public class C2A_BSGameLogin : ProtocolBase
    {
        /// <summary>
        /// 游戏ID
        /// </summary>
        public int game_id = 0;

        /// <summary>
        /// 商户ID
        /// </summary>
        public int merchant_id = 0;

        /// <summary>
        /// 版本
        /// </summary>
        public string version = string.Empty;

        /// <summary>
        /// 服务器ID
        /// </summary>
        public int server_id = 0;

        /// <summary>
        /// APP KEY
        /// </summary>
        public string app_key = string.Empty;

        /// <summary>
        /// 登录令牌
        /// </summary>
        public string access_token = string.Empty;

        public C2A_BSGameLogin()
        {
            // Sets the message code that DefaultPack writes when packID is true.
            ID = ProtocolID.C2A_BSGameLogin;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID, if written, takes the first 4 bytes, before any member data.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// Ints and strings alternate in this fixed order; a string such as version "1.0" takes
			// a 4-byte length and then 3 bytes.
			packer.Pack_int32(game_id);//游戏ID
			packer.Pack_int32(merchant_id);//商户ID
			packer.Pack_string(version);//版本
			packer.Pack_int32(server_id);//服务器ID
			packer.Pack_string(app_key);//APP KEY
			packer.Pack_string(access_token);//登录令牌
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
            // UnpackedIndex equals the bytes consumed from UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Reads back in exactly the order PackMembers writes, because the unpacker keeps only
			// one forward cursor.
			game_id = Unpacker.Get_int32();//游戏ID
			merchant_id = Unpacker.Get_int32();//商户ID
			version = Unpacker.Get_string();//版本
			server_id = Unpacker.Get_int32();//服务器ID
			app_key = Unpacker.Get_string();//APP KEY
			access_token = Unpacker.Get_string();//登录令牌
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
			// Ints are written in hexadecimal and strings as they are; for example, game_id 100
			// gives "64,".
			formatString += game_id.ToString("x") + ",";//游戏ID
			formatString += merchant_id.ToString("x") + ",";//商户ID
			formatString += version + ",";//版本
			formatString += server_id.ToString("x") + ",";//服务器ID
			formatString += app_key + ",";//APP KEY
			formatString += access_token + ",";//登录令牌
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text is treated as success and leaves every field at its current value.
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
			
			// Parsing follows the ToString order and stops with false at the first failure.
			if (!ProtocolBase.ParseInt(ref p, ref game_id))//游戏ID
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref merchant_id))//商户ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref version))//版本
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref server_id))//服务器ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref app_key))//APP KEY
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref access_token))//登录令牌
				return false;

            return true;
        }
    }
}
