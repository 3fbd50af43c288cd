/*
 * Carries the server's result for a finished battle: win and first-win flags, the map ID, and the
 * helping friend. It also holds resource and point data, the updated map record, the reward, hero
 * and first-kill item arrays, experience, money and melting-pot gains, and an extra item. All
 * fourteen fields are packed, unpacked, printed and parsed in one fixed order, after the base
 * class's fields, so an added or moved field must change all four routines together. DefaultPack
 * and DefaultUnpack can write or read a leading 32-bit ID, and the flags on both sides must agree.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 战斗验证返回
    /// </summary>
    public class M2C_VerifyBattle : ProtocolBase
    {
        /// <summary>
        /// 是否胜利
        /// </summary>
        public bool bWin = false;

        /// <summary>
        /// 是否首次胜利
        /// </summary>
        public bool bFirstWin = false;

        /// <summary>
        /// 关卡编号
        /// </summary>
        public uint uMapID = 0;

        /// <summary>
        /// 助战好友
        /// </summary>
        public CLIENT_FRIEND_DATA FriendData = new CLIENT_FRIEND_DATA();

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData AccResData = new M2C_AccResData();

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData PointsData = new M2C_PointsData();

        /// <summary>
        /// 更新的关卡
        /// </summary>
        public DB_MAP_DATA AddDBMapData = new DB_MAP_DATA();

        /// <summary>
        /// 获得的道具
        /// </summary>
        public DB_ITEM_DATA[] AddRewardItems = new DB_ITEM_DATA[0];

        /// <summary>
        /// 获得的武将
        /// </summary>
        public DB_HERO_DATA[] AddHeros = new DB_HERO_DATA[0];

        /// <summary>
        /// 首杀奖励
        /// </summary>
        public DB_ITEM_DATA[] FirstKillRewardItems = new DB_ITEM_DATA[0];

        /// <summary>
        /// 获得的经验
        /// </summary>
        public int nAddPlayerExp = 0;

        /// <summary>
        /// 获得的金钱
        /// </summary>
        public int nAddMoney = 0;

        /// <summary>
        /// 获得的熔炉经验
        /// </summary>
        public int nAddMeltingPotExp = 0;

        /// <summary>
        /// 额外道具
        /// </summary>
        public uint uExtraItem = 0;

        public M2C_VerifyBattle()
        {
            // Gives new instances the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_VerifyBattle;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID precedes every field when packed, so DefaultUnpack must be told to read it.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The two flags come first, then the map ID as an unsigned 32-bit value.
			packer.Pack_boolean(bWin);//是否胜利
			packer.Pack_boolean(bFirstWin);//是否首次胜利
			packer.Pack_uint32(uMapID);//关卡编号
			// Four nested records follow in this order. Each is passed the same false flag that
			// UnpackMembers uses when reading it back.
			packer.PackProtocolBase(FriendData, false);//助战好友
			packer.PackProtocolBase(AccResData, false);//资源数据
			packer.PackProtocolBase(PointsData, false);//点数
			packer.PackProtocolBase(AddDBMapData, false);//更新的关卡
			// AddRewardItems and FirstKillRewardItems share the DB_ITEM_DATA type. Swapping their
			// order here or in UnpackMembers would not fail; it would silently swap their
			// contents.
			packer.PackArray((ProtocolBase[])AddRewardItems);//获得的道具
			packer.PackArray((ProtocolBase[])AddHeros);//获得的武将
			packer.PackArray((ProtocolBase[])FirstKillRewardItems);//首杀奖励
			// The three gains are signed 32-bit values, so a negative value survives the round
			// trip.
			packer.Pack_int32(nAddPlayerExp);//获得的经验
			packer.Pack_int32(nAddMoney);//获得的金钱
			packer.Pack_int32(nAddMeltingPotExp);//获得的熔炉经验
			packer.Pack_uint32(uExtraItem);//额外道具
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				// Reads the ID only when the buffer was packed with one.
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Keeps the unpacker's final position in UnpackedIndex.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			bWin = Unpacker.Get_boolean();//是否胜利
			bFirstWin = Unpacker.Get_boolean();//是否首次胜利
			uMapID = Unpacker.Get_uint32();//关卡编号
			FriendData = Unpacker.GetProtocolBase<CLIENT_FRIEND_DATA>(false);//助战好友
			AccResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			PointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			AddDBMapData = Unpacker.GetProtocolBase<DB_MAP_DATA>(false);//更新的关卡
			AddRewardItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//获得的道具
			AddHeros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//获得的武将
			// Must stay third among the arrays, matching PackMembers, because both item arrays
			// have the same element type.
			FirstKillRewardItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//首杀奖励
			nAddPlayerExp = Unpacker.Get_int32();//获得的经验
			nAddMoney = Unpacker.Get_int32();//获得的金钱
			nAddMeltingPotExp = Unpacker.Get_int32();//获得的熔炉经验
			uExtraItem = Unpacker.Get_uint32();//额外道具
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
			// Flags print as "1," or "0," rather than True or False.
			formatString += bWin == true ? "1," : "0,";//是否胜利
			formatString += bFirstWin == true ? "1," : "0,";//是否首次胜利
			// uMapID prints as bare hex, so map 1001 becomes "3e9,".
			formatString += uMapID.ToString("x") + ",";//关卡编号
			formatString += "{" + FriendData.ToString() + "}" + ",";//助战好友
			formatString += "{" + AccResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + PointsData.ToString() + "}" + ",";//点数
			formatString += "{" + AddDBMapData.ToString() + "}" + ",";//更新的关卡
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])AddRewardItems) + ",";//获得的道具
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])AddHeros) + ",";//获得的武将
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])FirstKillRewardItems) + ",";//首杀奖励
			// Signed values print as two's-complement hex, so a gain of -5 becomes "fffffffb,".
			formatString += nAddPlayerExp.ToString("x") + ",";//获得的经验
			formatString += nAddMoney.ToString("x") + ",";//获得的金钱
			formatString += nAddMeltingPotExp.ToString("x") + ",";//获得的熔炉经验
			formatString += uExtraItem.ToString("x") + ",";//额外道具
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves every field unchanged.
			if (p == string.Empty)
				return true;
			// A braced base section is handed to the base, then skipped up to the first "},";
			// without a brace, parsing starts at bWin.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Each field is parsed in the order DefaultToString wrote it. The first failure
			// returns false, and earlier fields stay overwritten.
			if (!ProtocolBase.ParseBool(ref p, ref bWin))//是否胜利
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bFirstWin))//是否首次胜利
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uMapID))//关卡编号
				return false;
			
			if (!ProtocolBase.ParseProtocol<CLIENT_FRIEND_DATA>(ref p, out FriendData))//助战好友
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out AccResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out PointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseProtocol<DB_MAP_DATA>(ref p, out AddDBMapData))//更新的关卡
				return false;
			
			// Item, hero and first-kill arrays must appear in this order in the text, or the two
			// item arrays trade places.
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out AddRewardItems))//获得的道具
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out AddHeros))//获得的武将
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out FirstKillRewardItems))//首杀奖励
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAddPlayerExp))//获得的经验
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAddMoney))//获得的金钱
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAddMeltingPotExp))//获得的熔炉经验
				return false;
			
			// Last field; true is returned only after all fourteen have parsed.
			if (!ProtocolBase.ParseUInt(ref p, ref uExtraItem))//额外道具
				return false;
			
            return true;
        }
    }
}
