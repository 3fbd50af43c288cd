/*
 * Describes a request to start a battle with a friend, carrying a map ID, an invite ID, a party
 * index byte and a 64-bit stamp. Binary and text conversions both handle the base fields first,
 * then uMapID, FriendInviteID, cPartyNum and stamp in that order. Pack and unpack must keep this
 * order for the fields to be read back correctly.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求创建好友挑战战斗
    /// </summary>
    public class C2M_CreateBattle : ProtocolBase
    {
        /// <summary>
        /// 创建战斗结果类型(M2C_CreateBattle.cResultType)
        /// </summary>
        public enum ResultType : byte
        {
            /// <summary>
            /// 0 is the only success value; every other member names a specific failure.
            /// </summary>
            CTRESULTTYPE_OK = 0,            //成功
            CTRESULTTYPE_AP_NOT_ENOUGH = 1,            //体力不足
            CTRESULTTYPE_AP_ERROR = 2,            //战友已离线
            CTRESULTTYPE_CD = 3,            //距离上次战友战斗时间不足
            CTRESULTTYPE_DB_ERR = 4,            //数据库错误
            CTRESULTTYPE_SCORE_ERR = 5,            //积分错误
            CTRESULTTYPE_MAP_ERR = 6,            //地图错误
        }

        /// <summary>
        /// 地图ID
        /// </summary>
        public uint uMapID = 0;

        /// <summary>
        /// 好友邀请ID
        /// </summary>
        public Int64 FriendInviteID = 0;

        /// <summary>
        /// 队伍索引
        /// </summary>
        public byte cPartyNum = 0;

        /// <summary>
        /// 邀请时间戳
        /// </summary>
        public Int64 stamp = 0;

        /// <summary>
        /// Assigns this class's ID; the numeric fields all start at zero.
        /// </summary>
        public C2M_CreateBattle()
        {
            ID = ProtocolID.C2M_CreateBattle;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// With packID true the ID is the first thing in the buffer, ahead of the base class
			// fields.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// Mixed widths make the order matter: a 4-byte map ID, then two 8-byte values with one
			// byte between them. Swapping any two fields shifts every field after them.
			packer.Pack_uint32(uMapID);//地图ID
			packer.Pack_int64(FriendInviteID);//好友邀请ID
			packer.Pack_byte(cPartyNum);//队伍索引
			packer.Pack_int64(stamp);//邀请时间戳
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
			uMapID = Unpacker.Get_uint32();//地图ID
			FriendInviteID = Unpacker.Get_int64();//好友邀请ID
			cPartyNum = Unpacker.Get_byte();//队伍索引
			stamp = Unpacker.Get_int64();//邀请时间戳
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
			formatString += uMapID.ToString("x") + ",";//地图ID
			formatString += FriendInviteID.ToString("x") + ",";//好友邀请ID
			formatString += cPartyNum.ToString("x") + ",";//队伍索引
			// The stamp is written in hex like the IDs, so 255 becomes ff.
			formatString += stamp.ToString("x") + ",";//邀请时间戳
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// Text with a leading brace is split in two: the base part goes to base.DefaultParse,
			// and parsing resumes after the first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// The parse order matches DefaultToString; a false return here or below stops at that
			// field and leaves the fields after it as they were.
			if (!ProtocolBase.ParseUInt(ref p, ref uMapID))//地图ID
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref FriendInviteID))//好友邀请ID
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cPartyNum))//队伍索引
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref stamp))//邀请时间戳
				return false;

            return true;
        }
    }
}
