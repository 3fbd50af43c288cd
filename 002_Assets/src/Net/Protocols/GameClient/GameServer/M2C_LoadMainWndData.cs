/*
 * Carries the player's main-window snapshot from the server in sixteen fields: heroes, event and
 * collection logs, quests, maps, items, shops, adventures, achievements, party, two charge-reward
 * record lists, a shop flag and any unfinished battle. DefaultPack and DefaultUnpack wrap
 * PackMembers and UnpackMembers, which must walk the fields in one identical order after the base
 * class's members, because the binary stream holds no field names. DefaultToString and
 * DefaultParse build and read a matching text form in that same order, with each value followed by
 * a comma. Every field starts as an empty array or a new object, so the nested ToString calls do
 * not meet null on a freshly built message.
 */
using System;
using TELRELIN.Util;
using TELRELIN.Network.Protocols.GameDB;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 主界面数据
    /// </summary>
    public class M2C_LoadMainWndData : ProtocolBase
    {
        /// <summary>
        /// 武将
        /// </summary>
        public DB_HERO_DATA[] HeroDats = new DB_HERO_DATA[0];

        /// <summary>
        /// 图鉴事件
        /// </summary>
        public DB_EVENTBOOK_DATA[] EventBookDatas = new DB_EVENTBOOK_DATA[0];

        /// <summary>
        /// 任务
        /// </summary>
        public DB_QUEST_DATA[] QuestDatas = new DB_QUEST_DATA[0];

        /// <summary>
        /// 武将图鉴
        /// </summary>
        public DB_LOG_HERO[] LogHeros = new DB_LOG_HERO[0];

        /// <summary>
        /// 武将图鉴图片
        /// </summary>
        public uint[] uHeroPicIDs = new uint[0];

        /// <summary>
        /// 装备图鉴
        /// </summary>
        public DB_LOG_EQUIP[] LogEquips = new DB_LOG_EQUIP[0];

        /// <summary>
        /// 关卡
        /// </summary>
        public DB_MAP_DATA[] MapDatas = new DB_MAP_DATA[0];

        /// <summary>
        /// 道具
        /// </summary>
        public DB_ITEM_DATA[] ItemDatas = new DB_ITEM_DATA[0];

        /// <summary>
        /// 商店
        /// </summary>
        public DB_SHOP_DATA[] ShopDatas = new DB_SHOP_DATA[0];

        /// <summary>
        /// 冒险
        /// </summary>
        public DB_ADVANTURE_DATA[] AdvantureDatas = new DB_ADVANTURE_DATA[0];

        /// <summary>
        /// 成就
        /// </summary>
        public DB_ACHIEVEMENT_DATA[] AchievementDatas = new DB_ACHIEVEMENT_DATA[0];

        /// <summary>
        /// 队伍
        /// </summary>
        public DB_PARTY[] Party = new DB_PARTY[0];

        /// <summary>
        /// 累计充值领取记录
        /// </summary>
        public DB_ACC_CHARGE_DATA[] AccChargeDatas = new DB_ACC_CHARGE_DATA[0];

        /// <summary>
        /// 累计消费领取记录
        /// </summary>
        public DB_SHOPPING_CHARGE_DATA[] ShoppingChargeDatas = new DB_SHOPPING_CHARGE_DATA[0];

        /// <summary>
        /// 商店标志
        /// </summary>
        public DB_SHOP_FLAG ShopFlag = new DB_SHOP_FLAG();

        /// <summary>
        /// 未完成的战斗(uMapID为0表示没有)
        /// </summary>
        public M2C_CreateBattle NotFinishedBattle = new M2C_CreateBattle();

        public M2C_LoadMainWndData()
        {
            // The constructor fixes ID to this message's protocol identifier. DefaultPack writes
            // it only on request, and DefaultUnpack can overwrite it from the stream.
            ID = ProtocolID.M2C_LoadMainWndData;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            // A new packer is made on each call, so Data ends up holding only this message's bytes
            // and is replaced rather than appended to.
            BinaryPacker packer = new BinaryPacker();
			
			// When packID is true the ID goes first as an unsigned 32-bit value. A reader must
			// then call DefaultUnpack with unpackID true, or it would take those bytes as the
			// start of HeroDats.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			// Base members are written before this class's fields, and UnpackMembers reads them
			// back at the same position.
			base.PackMembers(ref packer);	
			// From here on, the order of lines is the wire layout. Adding, removing or moving a
			// field here needs the same change in UnpackMembers, DefaultToString and DefaultParse.
			packer.PackArray((ProtocolBase[])HeroDats);//武将
			packer.PackArray((ProtocolBase[])EventBookDatas);//图鉴事件
			packer.PackArray((ProtocolBase[])QuestDatas);//任务
			packer.PackArray((ProtocolBase[])LogHeros);//武将图鉴
			// uHeroPicIDs is a plain uint array, not ProtocolBase objects, so it goes through the
			// other PackArray overload and is read back with GetArray_uint32.
			packer.PackArray(uHeroPicIDs);//武将图鉴图片
			packer.PackArray((ProtocolBase[])LogEquips);//装备图鉴
			packer.PackArray((ProtocolBase[])MapDatas);//关卡
			packer.PackArray((ProtocolBase[])ItemDatas);//道具
			packer.PackArray((ProtocolBase[])ShopDatas);//商店
			packer.PackArray((ProtocolBase[])AdvantureDatas);//冒险
			packer.PackArray((ProtocolBase[])AchievementDatas);//成就
			packer.PackArray((ProtocolBase[])Party);//队伍
			packer.PackArray((ProtocolBase[])AccChargeDatas);//累计充值领取记录
			packer.PackArray((ProtocolBase[])ShoppingChargeDatas);//累计消费领取记录
			// The false passed for both nested objects matches the false given to GetProtocolBase
			// when reading, so the nested layout is the same on both sides.
			packer.PackProtocolBase(ShopFlag, false);//商店标志
			packer.PackProtocolBase(NotFinishedBattle, false);//未完成的战斗(uMapID为0表示没有)
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				// The ID is read only when the sender packed it; the flag must match the packID
				// used on the sending side.
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // UnpackedIndex records how far the unpacker advanced, so a caller can see where this
            // message's bytes end inside a larger buffer.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Each line replaces its field with a newly read array or object, in exactly the order
			// PackMembers wrote them.
			HeroDats = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//武将
			EventBookDatas = Unpacker.GetArray_ProtocolBase<DB_EVENTBOOK_DATA>();//图鉴事件
			QuestDatas = Unpacker.GetArray_ProtocolBase<DB_QUEST_DATA>();//任务
			LogHeros = Unpacker.GetArray_ProtocolBase<DB_LOG_HERO>();//武将图鉴
			uHeroPicIDs = Unpacker.GetArray_uint32();//武将图鉴图片
			LogEquips = Unpacker.GetArray_ProtocolBase<DB_LOG_EQUIP>();//装备图鉴
			MapDatas = Unpacker.GetArray_ProtocolBase<DB_MAP_DATA>();//关卡
			ItemDatas = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//道具
			ShopDatas = Unpacker.GetArray_ProtocolBase<DB_SHOP_DATA>();//商店
			AdvantureDatas = Unpacker.GetArray_ProtocolBase<DB_ADVANTURE_DATA>();//冒险
			AchievementDatas = Unpacker.GetArray_ProtocolBase<DB_ACHIEVEMENT_DATA>();//成就
			Party = Unpacker.GetArray_ProtocolBase<DB_PARTY>();//队伍
			AccChargeDatas = Unpacker.GetArray_ProtocolBase<DB_ACC_CHARGE_DATA>();//累计充值领取记录
			ShoppingChargeDatas = Unpacker.GetArray_ProtocolBase<DB_SHOPPING_CHARGE_DATA>();//累计消费领取记录
			ShopFlag = Unpacker.GetProtocolBase<DB_SHOP_FLAG>(false);//商店标志
			NotFinishedBattle = Unpacker.GetProtocolBase<M2C_CreateBattle>(false);//未完成的战斗(uMapID为0表示没有)
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			// Base text is wrapped in braces and followed by a comma, and an empty base still
			// gives "{},". For example, a base string "1a," becomes "{1a,},".
			string formatString = base.DefaultToString();
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])HeroDats) + ",";//武将
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])EventBookDatas) + ",";//图鉴事件
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])QuestDatas) + ",";//任务
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])LogHeros) + ",";//武将图鉴
			formatString += ProtocolBase.ArrayToString(uHeroPicIDs) + ",";//武将图鉴图片
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])LogEquips) + ",";//装备图鉴
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])MapDatas) + ",";//关卡
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])ItemDatas) + ",";//道具
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])ShopDatas) + ",";//商店
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])AdvantureDatas) + ",";//冒险
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])AchievementDatas) + ",";//成就
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])Party) + ",";//队伍
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])AccChargeDatas) + ",";//累计充值领取记录
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])ShoppingChargeDatas) + ",";//累计消费领取记录
			// Nested objects are wrapped in braces so that their own comma-separated values stay
			// grouped as one item.
			formatString += "{" + ShopFlag.ToString() + "}" + ",";//商店标志
			formatString += "{" + NotFinishedBattle.ToString() + "}" + ",";//未完成的战斗(uMapID为0表示没有)
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input counts as success and leaves every field as it was.
			if (p == string.Empty)
				return true;
			// A leading brace marks the base-class group. It is stripped, the base parses from
			// there, and then everything up to and including the first "}," is skipped. With
			// "{1a,},..." the base sees "1a,},..." and field parsing resumes after the "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are parsed in the order DefaultToString wrote them, and each call advances p
			// past what it consumed. The first failure returns false at once, so earlier fields
			// are already overwritten and later ones keep their old values.
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out HeroDats))//武将
				return false;
			
			if (!ProtocolBase.ParseArray<DB_EVENTBOOK_DATA>(ref p, out EventBookDatas))//图鉴事件
				return false;
			
			if (!ProtocolBase.ParseArray<DB_QUEST_DATA>(ref p, out QuestDatas))//任务
				return false;
			
			if (!ProtocolBase.ParseArray<DB_LOG_HERO>(ref p, out LogHeros))//武将图鉴
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out uHeroPicIDs))//武将图鉴图片
				return false;
			
			if (!ProtocolBase.ParseArray<DB_LOG_EQUIP>(ref p, out LogEquips))//装备图鉴
				return false;
			
			if (!ProtocolBase.ParseArray<DB_MAP_DATA>(ref p, out MapDatas))//关卡
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out ItemDatas))//道具
				return false;
			
			if (!ProtocolBase.ParseArray<DB_SHOP_DATA>(ref p, out ShopDatas))//商店
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ADVANTURE_DATA>(ref p, out AdvantureDatas))//冒险
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ACHIEVEMENT_DATA>(ref p, out AchievementDatas))//成就
				return false;
			
			if (!ProtocolBase.ParseArray<DB_PARTY>(ref p, out Party))//队伍
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ACC_CHARGE_DATA>(ref p, out AccChargeDatas))//累计充值领取记录
				return false;
			
			if (!ProtocolBase.ParseArray<DB_SHOPPING_CHARGE_DATA>(ref p, out ShoppingChargeDatas))//累计消费领取记录
				return false;
			
			// The two nested objects come last, just as they do in the binary layout.
			if (!ProtocolBase.ParseProtocol<DB_SHOP_FLAG>(ref p, out ShopFlag))//商店标志
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_CreateBattle>(ref p, out NotFinishedBattle))//未完成的战斗(uMapID为0表示没有)
				return false;
			
            return true;
        }
    }
}
