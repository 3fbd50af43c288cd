/*
 * Holds one PvP player's standing and defence line-up and converts it to and from bytes and
 * comma-separated hex text. DefaultPack and DefaultUnpack handle the optional leading ID and
 * delegate to PackMembers and UnpackMembers, which share one field order ending in the hero array.
 * DefaultToString and DefaultParse keep the same order in text, so a field change must be made in
 * all four methods.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// PvP玩家数据
    /// </summary>
    public class PVP_BATTLE_DATA : ProtocolBase
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string sNameString = string.Empty;

        /// <summary>
        /// 主将
        /// </summary>
        public uint uMainHeroID = 0;

        /// <summary>
        /// 排名
        /// </summary>
        public int iRank = 0;

        /// <summary>
        /// 历史最高排名
        /// </summary>
        public int iHistoryRank = 0;

        /// <summary>
        /// PvP点数
        /// </summary>
        public int iPvPPoint = 0;

        /// <summary>
        /// 剩余挑战次数
        /// </summary>
        public byte bPvPCount = 0;

        /// <summary>
        /// 可购买次数
        /// </summary>
        public int iCanBuy = 0;

        /// <summary>
        /// 防守队伍
        /// </summary>
        public DB_HERO_DATA[] cHeroDatas = new DB_HERO_DATA[0];

        public PVP_BATTLE_DATA()
        {
            ID = ProtocolID.PVP_BATTLE_DATA;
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
			packer.Pack_string(sNameString);//名字
			packer.Pack_uint32(uMainHeroID);//主将
			packer.Pack_int32(iRank);//排名
			packer.Pack_int32(iHistoryRank);//历史最高排名
			packer.Pack_int32(iPvPPoint);//PvP点数
			packer.Pack_byte(bPvPCount);//剩余挑战次数
			packer.Pack_int32(iCanBuy);//可购买次数
			// The cast is an array reference conversion, so PackArray receives the same array
			// object, not a copy.
			packer.PackArray((ProtocolBase[])cHeroDatas);//防守队伍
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
			// Reads in exactly the PackMembers order; bPvPCount is one byte and iCanBuy four, so
			// swapping those two reads would shift every later value.
			base.UnpackMembers(ref Unpacker);
			sNameString = Unpacker.Get_string();//名字
			uMainHeroID = Unpacker.Get_uint32();//主将
			iRank = Unpacker.Get_int32();//排名
			iHistoryRank = Unpacker.Get_int32();//历史最高排名
			iPvPPoint = Unpacker.Get_int32();//PvP点数
			bPvPCount = Unpacker.Get_byte();//剩余挑战次数
			iCanBuy = Unpacker.Get_int32();//可购买次数
			cHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//防守队伍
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
			formatString += sNameString + ",";//名字
			// uMainHeroID is printed as unsigned hex: 4294967295 prints as "ffffffff", and
			// ParseUInt reads it back unchanged.
			formatString += uMainHeroID.ToString("x") + ",";//主将
			formatString += iRank.ToString("x") + ",";//排名
			formatString += iHistoryRank.ToString("x") + ",";//历史最高排名
			formatString += iPvPPoint.ToString("x") + ",";//PvP点数
			formatString += bPvPCount.ToString("x") + ",";//剩余挑战次数
			formatString += iCanBuy.ToString("x") + ",";//可购买次数
			// ArrayToString writes a hex count followed by each hero in braces, e.g. two heroes
			// give "{2,{...},{...},}", plus the comma added here; that is the shape ParseArray
			// reads back.
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])cHeroDatas) + ",";//防守队伍
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input succeeds and keeps all current field values.
			if (p == string.Empty)
				return true;
			// Strips the "{...}," block that DefaultToString writes for the base part before this
			// class's own fields are read.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseString(ref p, ref sNameString))//名字
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uMainHeroID))//主将
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iRank))//排名
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iHistoryRank))//历史最高排名
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iPvPPoint))//PvP点数
				return false;
			
			// ParseByte reads hex, so "ff" gives 255, while "100" overflows a byte and makes the
			// whole parse fail.
			if (!ProtocolBase.ParseByte(ref p, ref bPvPCount))//剩余挑战次数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iCanBuy))//可购买次数
				return false;
			
			// On failure cHeroDatas may be null, or an array with only its leading entries filled,
			// because ParseArray allocates the array before it reads the items.
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out cHeroDatas))//防守队伍
				return false;
			
            return true;
        }
    }
}
