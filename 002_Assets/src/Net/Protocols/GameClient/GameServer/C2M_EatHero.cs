/*
 * Describes a request to eat a list of heroes, carrying their unique IDs and a one-byte cost type,
 * and converts it between object, binary and text forms. PackMembers writes the base members, then
 * HeroUniqIDs, then cType; UnpackMembers, DefaultToString and DefaultParse use that same order.
 * The nested COST_TYPE enum puts the cost kinds and the failure codes in one byte-sized set.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求吃掉武将
    /// </summary>
    public class C2M_EatHero : ProtocolBase
    {
        /// <summary>
        /// 最大武将数量
        /// </summary>
        public const byte cMaxHeroNum = 10;

        /// <summary>
        ///  被吃掉的武将ID列表
        /// </summary>
        public Int64[] HeroUniqIDs = null;
        /// <summary>
        /// 扣费类型
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 扣费类型
        /// </summary>
        public enum COST_TYPE : byte
        {
            /// <summary>
            /// 金钱
            /// </summary>
		    MONEY = 1,
            /// <summary>
            /// 点数
            /// </summary>
		    POINT = 2,
		    /// <summary>
            /// 金钱不足
            /// </summary>
            F_NOT_ENOUGH_MONEY = 3,
		    /// <summary>
            /// 点数不足
            /// </summary>
            F_NOT_ENOUGH_POINT = 4,	
		    /// <summary>
            /// 未知类型
            /// </summary>
            F_UNKNOWN_TYPE = 5,	
    	    /// <summary>
            /// 没有武将
            /// </summary>
            F_NO_HERO = 6,
            /// <summary>
            /// 不能吃
            /// </summary>
            F_CANT_EAT_HERO = 7,
            /// <summary>
            /// USE_MONEY and USE_POINT share the values of MONEY (1) and POINT (2), so comparing a
            /// received byte against either name gives the same result.
            /// </summary>
            USE_MONEY = MONEY, USE_POINT = POINT,
        }

        public C2M_EatHero()
        {
            // Sets the protocol ID that DefaultPack writes ahead of the members when packID is
            // true.
            ID = ProtocolID.C2M_EatHero;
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
			packer.PackArray(HeroUniqIDs);//被吃掉的武将ID列表
			// cType is a plain byte, so a COST_TYPE value must be cast when stored, e.g.
			// (byte)COST_TYPE.POINT gives 2.
			packer.Pack_byte(cType);//扣费类型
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
            // Records the unpacker's Index after cType, the last field read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			HeroUniqIDs = Unpacker.GetArray_int64();//被吃掉的武将ID列表
			cType = Unpacker.Get_byte();//扣费类型
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// The result begins with a braced base section either way, "{}," when the base text is
			// empty.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			formatString += ProtocolBase.ArrayToString(HeroUniqIDs) + ",";//被吃掉的武将ID列表
			// cType is written in hex, so POINT appears as "2," and F_CANT_EAT_HERO as "7,";
			// values from 10 up show as letters, e.g. 10 as "a,".
			formatString += cType.ToString("x") + ",";//扣费类型
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace is the base section; after the base parses, everything through the
			// first "}," is skipped before the hero list is read.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// HeroUniqIDs is an out parameter, so this call always reassigns it, even when parsing
			// fails; a failure in either field returns false straight away.
			if (!ProtocolBase.ParseArray(ref p, out HeroUniqIDs))//被吃掉的武将ID列表
				return false;
			if (!ProtocolBase.ParseByte(ref p, ref cType))//扣费类型
				return false;

            return true;
        }
    }
}
