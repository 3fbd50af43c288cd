/*
 * Carries the server's list of friends who can be invited to a battle, together with a 64-bit
 * timestamp, in both a binary and a text form. DefaultPack and DefaultUnpack wrap PackMembers and
 * UnpackMembers, which handle the base fields, then Friends, then stamp, in that fixed order. The
 * leading protocol ID is optional on both sides and must be chosen the same way on each.
 * DefaultToString and DefaultParse write and read a comma-separated text form in the same field
 * order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 可邀请战斗的好友
    /// </summary>
    public class M2C_GetInviteBattleFriend : ProtocolBase
    {
        /// <summary>
        /// 好友
        /// </summary>
        public CLIENT_FRIEND_DATA[] Friends = new CLIENT_FRIEND_DATA[0];

        /// <summary>
        /// 时间戳
        /// </summary>
        public long stamp = 0;

        /// <summary>
        /// Sets ID so that DefaultPack with packID true writes this message's protocol number
        /// first.
        /// </summary>
        public M2C_GetInviteBattleFriend()
        {
            ID = ProtocolID.M2C_GetInviteBattleFriend;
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
			// Friends comes before stamp here and in UnpackMembers; swapping the order on only one
			// side shifts every later byte.
			packer.PackArray((ProtocolBase[])Friends);//好友
			packer.Pack_int64(stamp);//时间戳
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
            // Records where reading stopped, which covers the optional ID and all fields.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			Friends = Unpacker.GetArray_ProtocolBase<CLIENT_FRIEND_DATA>();//好友
			stamp = Unpacker.Get_int64();//时间戳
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
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])Friends) + ",";//好友
			// stamp is written as lowercase hex with no prefix, so 255 becomes "ff,"; DefaultParse
			// passes this text to ParseLong.
			formatString += stamp.ToString("x") + ",";//时间戳
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves Friends and stamp as they were.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Skips past the first "}," after the base part, which DefaultToString writes as
				// "{...},".
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseArray<CLIENT_FRIEND_DATA>(ref p, out Friends))//好友
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref stamp))//时间戳
				return false;
			
            return true;
        }
    }
}
