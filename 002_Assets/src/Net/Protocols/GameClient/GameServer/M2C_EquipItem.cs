/*
 * Carries the result of an equipment change: nested resource and hero records, the equipment type
 * and a one-byte result code. Pack, unpack, text output and parsing all use the order accResData,
 * aHeroDBData, cEquipType, cResult after the base members. The nested Result enum runs from 1 to 6
 * with SUCCESS at 5, so cResult's default of 0 matches no member and cannot be mistaken for
 * SUCCESS.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 通知装备更换结果
    /// </summary>
    public class M2C_EquipItem : ProtocolBase
    {
		/// <summary>
		/// 返回结果类型
		/// </summary>
		public enum Result : byte {
			/// <summary>
			///  武将ID装备错误
			/// </summary>
			ITEM_ERROR = 1,		
			/// <summary>
			///  装备武将错误或武将没有该物品
			/// </summary>
			HERO_ERROR = 2,		
			/// <summary>
			///  属性错误
			/// </summary>
			ITEM_ATTRIB = 3,		
			/// <summary>
			///  武将等级不够
			/// </summary>
			ITEM_RANK = 4,		
			/// <summary>
			///  装备成功
			/// </summary>
			SUCCESS = 5,	
			/// <summary>
			///  没有铜钱可以支付
			/// </summary>
			NO_MONEY_CAN_PAY = 6,		
		}
		
        /// <summary>
        ///  资源数据
        /// </summary>
        public M2C_AccResData accResData;
        /// <summary>
        ///  更换的装备武将结构体
        /// </summary>
        public DB_HERO_DATA aHeroDBData;

        /// <summary>
        /// 装备类型
        /// </summary>
        public byte cEquipType = 0;
        /// <summary>
        /// 返回结果类型
        /// </summary>
        public byte cResult = 0;

        public M2C_EquipItem()
        {
            // The ID set here is what DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_EquipItem;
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
			// The two nested records are written before the two bytes, so their packed size sets
			// where cEquipType and cResult fall.
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(aHeroDBData, false);//更换的装备武将结构体
			packer.Pack_byte(cEquipType);//装备类型
			// cResult is packed last and holds a Result value cast to byte, e.g.
			// (byte)Result.SUCCESS is 5.
			packer.Pack_byte(cResult);//返回结果类型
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
            // Keeps the unpacker's Index after cResult, the last field read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			aHeroDBData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);//更换的装备武将结构体
			cEquipType = Unpacker.Get_byte();//装备类型
			cResult = Unpacker.Get_byte();//返回结果类型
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
			// Neither nested record has a default instance and ToString is called on each
			// directly, so both must be assigned before this runs.
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + aHeroDBData.ToString() + "}" + ",";//更换的装备武将结构体
			formatString += cEquipType.ToString("x") + ",";//装备类型
			// Result codes print in hex; all six fit in one digit, so SUCCESS appears as "5,".
			formatString += cResult.ToString("x") + ",";//返回结果类型
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input returns true and changes nothing.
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
			
			// Both nested records come back through out parameters, so each call reassigns its
			// field; a failure returns false before the two bytes are read.
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out aHeroDBData))//更换的装备武将结构体
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cEquipType))//装备类型
				return false;
			
			// cResult is the last field, so reaching the return means every field parsed.
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果类型
				return false;

            return true;
        }
    }
}
