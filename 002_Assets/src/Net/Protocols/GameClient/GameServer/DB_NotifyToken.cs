/*
 * Pairs a platform byte with a token string and converts them to a binary buffer or a
 * comma-separated text line and back. Each time, they come after the base class's members.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 推送令牌
    /// </summary>
    public class DB_NotifyToken : ProtocolBase
    {
        /// <summary>
        /// 平台
        /// </summary>
        public byte platform = 0;

        /// <summary>
        /// 令牌
        /// </summary>
        public string pToken = string.Empty;

        public DB_NotifyToken()
        {
            ID = ProtocolID.DB_NotifyToken;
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
			
            // Data is overwritten with the new buffer on each call, so bytes from an earlier pack
            // are not kept.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The platform byte precedes the token, and UnpackMembers reads them in this same
			// order.
			packer.Pack_byte(platform);//平台
			packer.Pack_string(pToken);//令牌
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
            // UnpackedIndex receives the unpacker's Index after the token has been read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			platform = Unpacker.Get_byte();//平台
			pToken = Unpacker.Get_string();//令牌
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
			// Example: platform 2, token "abc" and an empty base give "{},2,abc,".
			formatString += platform.ToString("x") + ",";//平台
			formatString += pToken + ",";//令牌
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
				
				// IndexOf finds the first "}," in what remains of p, and adding 2 skips both of
				// those characters.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref platform))//平台
				return false;
			
			// A false from either helper ends parsing at once and reports failure to the caller.
			if (!ProtocolBase.ParseString(ref p, ref pToken))//令牌
				return false;
			
            return true;
        }
    }
}
