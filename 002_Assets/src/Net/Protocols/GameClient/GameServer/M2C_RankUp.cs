/*
 * Carries the server's reply to raising a hero's rank: a type byte, nested resource data, the
 * updated items and the hero record after the change. The four fields travel in one fixed order
 * through the binary packer and unpacker, and through a comma-separated text form that
 * DefaultToString builds and DefaultParse reads back. DefaultPack and DefaultUnpack can prefix the
 * protocol ID, so the flags on both ends must agree.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 武将升阶返回
    /// </summary>
    public class M2C_RankUp : ProtocolBase
    {
        /// <summary>
        /// 结果 (RANKUP_TYPE)
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] itemData = new DB_ITEM_DATA[0];

        /// <summary>
        /// 升阶的武将
        /// </summary>
        public DB_HERO_DATA HeroDBdata = new DB_HERO_DATA();

        public M2C_RankUp()
        {
            ID = ProtocolID.M2C_RankUp;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// If packID is set, the ID is written first as a u32, and readers must then pass
			// unpackID true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The type byte leads, followed by the resource data, the item array and the hero
			// record. UnpackMembers reads them in this same order.
			packer.Pack_byte(cType);//结果 (RANKUP_TYPE)
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackArray((ProtocolBase[])itemData);//更新的道具
			// The hero record is packed with the same false flag that GetProtocolBase receives on
			// the reading side.
			packer.PackProtocolBase(HeroDBdata, false);//升阶的武将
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
            // Stores the reader position reached after the hero record.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cType = Unpacker.Get_byte();//结果 (RANKUP_TYPE)
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			itemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
			// Replaces the hero record with a fresh object read from the data, rather than filling
			// the existing one.
			HeroDBdata = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);//升阶的武将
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
			// The type byte is written in hex, so 12 becomes "c,".
			formatString += cType.ToString("x") + ",";//结果 (RANKUP_TYPE)
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])itemData) + ",";//更新的道具
			// Both nested records are wrapped in braces, which mark where their own
			// comma-separated text begins and ends.
			formatString += "{" + HeroDBdata.ToString() + "}" + ",";//升阶的武将
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading '{' means a base block is present. Once it is parsed, everything up to the
			// first "}," is skipped.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cType))//结果 (RANKUP_TYPE)
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out itemData))//更新的道具
				return false;
			
			// The hero record is parsed last. A false return here fails the whole parse after the
			// earlier fields are already set.
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out HeroDBdata))//升阶的武将
				return false;
			
            return true;
        }
    }
}
