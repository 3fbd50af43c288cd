/*
 * One friend entry: a nested relation record, a nested hero record, the friend's name, level,
 * total points, last login time and a message. PackMembers nests the two records through
 * PackProtocolBase and then writes the plain fields. UnpackMembers rebuilds them in the same order
 * through GetProtocolBase. The text form puts each nested record between braces, prints numbers in
 * hex and writes strings as they are. FRIENDT_STATUS names three status values.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 客户端好友数据
    /// </summary>
    public class CLIENT_FRIEND_DATA : ProtocolBase
    {
        /// <summary>
        /// 好友状态(dbFriendData.uStatus)
        /// </summary>
        public enum FRIENDT_STATUS
        {
            /// <summary>
            /// The values are set explicitly and 2 has no name, so a status of 2 cast to this enum
            /// prints as the number 2.
            /// </summary>
            CONFIRMED = 1,
            ACCEPT = 3,
            BLACK = 4,
        }

        /// <summary>
        /// 好友关系
        /// </summary>
        public DB_FRIEND_DATA dbFriendData = new DB_FRIEND_DATA();

        /// <summary>
        /// 好友主将
        /// </summary>
        public DB_HERO_DATA friendDbHeroData = new DB_HERO_DATA();

        /// <summary>
        /// 好友名字
        /// </summary>
        public string pFriendName = string.Empty;

        /// <summary>
        /// 好友等级
        /// </summary>
        public int nFriendLevel = 0;

        /// <summary>
        /// 好友累计点数
        /// </summary>
        public int nFriendTotalPoint = 0;

        /// <summary>
        /// 最后登录时间
        /// </summary>
        public long lLastLoginTime = 0;

        /// <summary>
        /// 好友留言
        /// </summary>
        public string pMsg = string.Empty;

        public CLIENT_FRIEND_DATA()
        {
            // Fixes the tag that DefaultPack writes when packID is true.
            ID = ProtocolID.CLIENT_FRIEND_DATA;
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
			// This false matches the false passed to GetProtocolBase in UnpackMembers. Both sides
			// must agree, or the nested record's bytes are read out of step.
			packer.PackProtocolBase(dbFriendData, false);//好友关系
			packer.PackProtocolBase(friendDbHeroData, false);//好友主将
			// Strings vary in length, so every field after pFriendName can only be located by
			// reading the name first.
			packer.Pack_string(pFriendName);//好友名字
			packer.Pack_int32(nFriendLevel);//好友等级
			packer.Pack_int32(nFriendTotalPoint);//好友累计点数
			packer.Pack_int64(lLastLoginTime);//最后登录时间
			packer.Pack_string(pMsg);//好友留言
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
			// The read order here must mirror PackMembers exactly, including the two nested
			// records before the name.
			dbFriendData = Unpacker.GetProtocolBase<DB_FRIEND_DATA>(false);//好友关系
			friendDbHeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);//好友主将
			pFriendName = Unpacker.Get_string();//好友名字
			nFriendLevel = Unpacker.Get_int32();//好友等级
			nFriendTotalPoint = Unpacker.Get_int32();//好友累计点数
			lLastLoginTime = Unpacker.Get_int64();//最后登录时间
			pMsg = Unpacker.Get_string();//好友留言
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
			// Each nested record's own text is placed between braces before its comma.
			formatString += "{" + dbFriendData.ToString() + "}" + ",";//好友关系
			formatString += "{" + friendDbHeroData.ToString() + "}" + ",";//好友主将
			formatString += pFriendName + ",";//好友名字
			// Level 10 prints as "a" and total points 255 print as "ff".
			formatString += nFriendLevel.ToString("x") + ",";//好友等级
			formatString += nFriendTotalPoint.ToString("x") + ",";//好友累计点数
			formatString += lLastLoginTime.ToString("x") + ",";//最后登录时间
			formatString += pMsg + ",";//好友留言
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
			
			// If this fails, the method returns false before the name and the later fields are
			// read.
			if (!ProtocolBase.ParseProtocol<DB_FRIEND_DATA>(ref p, out dbFriendData))//好友关系
				return false;
			
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out friendDbHeroData))//好友主将
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pFriendName))//好友名字
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nFriendLevel))//好友等级
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nFriendTotalPoint))//好友累计点数
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lLastLoginTime))//最后登录时间
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pMsg))//好友留言
				return false;
			
            return true;
        }
    }
}
