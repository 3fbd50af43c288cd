/*
 * Carries a forging request: a hero unique ID, an array of item unique IDs used in the upgrade, an
 * int32 money cost and a one-byte equipment type. Pack, unpack, text output and parsing use one
 * field order: base members, then lHeroUID, lUpgradeItemUIDs, nCostMoney and cEquipType.
 * lUpgradeItemUIDs starts as an empty array rather than null.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 锻造装备
    /// </summary>
    public class C2M_SmithEquip : ProtocolBase
    {
		/// <summary>
		/// 装备类型
		/// </summary>
		public enum EQUIPTYPE : byte {
			/// <summary>
			/// 更换武器
			/// </summary>
			WEAPON = 1,
			/// <summary>
			/// 更换护具
			/// </summary>
			ARMOR = 2,
		}
		
        /// <summary>
        ///  武将唯一ID
        /// </summary>
        public Int64 lHeroUID = 0;
        /// <summary>
        ///  锻造物品ID数组
        /// </summary>
        public Int64[] lUpgradeItemUIDs = new Int64[0] {};

        /// <summary>
        ///  扣钱数量
        /// </summary>
        public int nCostMoney = 0;

        /// <summary>
        /// 装备类型
        /// </summary>
        public byte cEquipType = 0;

        public C2M_SmithEquip()
        {
            // The ID set here is what DefaultPack writes when packID is true.
            ID = ProtocolID.C2M_SmithEquip;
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
			packer.Pack_int64(lHeroUID);//武将唯一ID
			// The item array sits between the hero ID and the cost, so its length shifts the
			// position of nCostMoney and cEquipType in the buffer.
			packer.PackArray(lUpgradeItemUIDs);//锻造物品ID数组
			packer.Pack_int32(nCostMoney);//扣钱数量
			// cEquipType takes an EQUIPTYPE value cast to byte, e.g. (byte)EQUIPTYPE.WEAPON is 1.
			packer.Pack_byte(cEquipType);//装备类型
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
            // Keeps the unpacker's Index after cEquipType, marking where this message ends in
            // UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lHeroUID = Unpacker.Get_int64();//武将唯一ID
			// The array read here replaces the default empty array with whatever the buffer holds.
			lUpgradeItemUIDs = Unpacker.GetArray_int64();//锻造物品ID数组
			nCostMoney = Unpacker.Get_int32();//扣钱数量
			cEquipType = Unpacker.Get_byte();//装备类型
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
			// lHeroUID is written in hex: a hero ID of 255 appears as "ff,".
			formatString += lHeroUID.ToString("x") + ",";//武将唯一ID
			formatString += ProtocolBase.ArrayToString(lUpgradeItemUIDs) + ",";//锻造物品ID数组
			formatString += nCostMoney.ToString("x") + ",";//扣钱数量
			formatString += cEquipType.ToString("x") + ",";//装备类型
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace opens the base section, which is parsed and then skipped through the
			// first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseLong(ref p, ref lHeroUID))//武将唯一ID
				return false;
			// lUpgradeItemUIDs is an out parameter, so this call always reassigns it; the fields
			// after it are parsed by ref and keep earlier values if a step fails.
			if (!ProtocolBase.ParseArray(ref p, out lUpgradeItemUIDs))//锻造物品ID数组
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nCostMoney))//扣钱数量
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cEquipType))//装备类型
				return false;

            return true;
        }
    }
}
