/*
 * Wraps a single 64-bit invite ID for deleting a friend, converting it to bytes and back and to
 * and from comma-separated text. After the base class fields, it is the only member in every
 * format.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求删除好友
    /// </summary>
    public class C2M_DeleteFriend : ProtocolBase
    {
        /// <summary>
        /// 好友邀请ID
        /// </summary>
        public Int64 lInviteID = 0;

        public C2M_DeleteFriend()
        {
            ID = ProtocolID.C2M_DeleteFriend;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// Without the ID, the buffer holds just the base fields and the 8-byte invite ID.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_int64(lInviteID);//好友邀请ID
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
            // Read after all fields, including the base ones, so it reflects everything consumed
            // from UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lInviteID = Unpacker.Get_int64();//好友邀请ID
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
			// For an empty base part and lInviteID 255, the result is "{},ff,".
			formatString += lInviteID.ToString("x") + ",";//好友邀请ID
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string returns true at once and leaves lInviteID unchanged.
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
			
			// Whatever text remains after any brace group must start with the invite ID.
			if (!ProtocolBase.ParseLong(ref p, ref lInviteID))//好友邀请ID
				return false;

            return true;
        }
    }
}
