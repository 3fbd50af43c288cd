/*
 * Carries the reply to a hero-eat request: the role ID, a one-byte result type, an int32 named
 * nExp, nested resource and point records, and the array of removed hero UIDs. Pack, unpack, text
 * output and parsing all handle these fields in that order after the base members. The two nested
 * records default to null and removeHeroUID to an empty array, so a newly built reply has no
 * nested data until it is filled in or unpacked.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 吃掉武将返回
    /// </summary>
    public class M2C_EatHero : ProtocolBase
    {
        /// <summary>
        /// ROLE ID
        /// </summary>
        public Int64 login_id = 0;

        /// <summary>
        /// 吃武将返回类型
        /// </summary>
        public byte cResultType = 0;
        /// <summary>
        /// 状态
        /// </summary>
        public int nExp = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = null;
        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData pointsData = null;

        /// <summary>
        /// 被吃掉武将的UID列表
        /// </summary>
        public Int64[] removeHeroUID = new Int64[0] {};

        public M2C_EatHero()
        {
            // The ID set here is what DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_EatHero;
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
			packer.Pack_int64(login_id);//ROLE ID
			packer.Pack_byte(cResultType);//吃武将返回类型
			packer.Pack_int32(nExp);//状态
			// Both nested records are packed inline between nExp and the UID array, so their
			// packed size shifts where removeHeroUID starts.
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(pointsData, false);//点数
			packer.PackArray(removeHeroUID);//被吃掉武将的UID列表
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
            // Keeps the unpacker's Index after removeHeroUID, marking where this message ends in
            // UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			login_id = Unpacker.Get_int64();//ROLE ID
			cResultType = Unpacker.Get_byte();//吃武将返回类型
			nExp = Unpacker.Get_int32();//状态
			// The records read here are assigned to the fields, replacing the null defaults.
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			pointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			removeHeroUID = Unpacker.GetArray_int64();//被吃掉武将的UID列表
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
			formatString += login_id.ToString("x") + ",";//ROLE ID
			// cResultType prints in hex, e.g. 11 as "b,".
			formatString += cResultType.ToString("x") + ",";//吃武将返回类型
			formatString += nExp.ToString("x") + ",";//状态
			// accResData and pointsData start as null and ToString is called on each directly, so
			// both must be set before this method runs.
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + pointsData.ToString() + "}" + ",";//点数
			formatString += ProtocolBase.ArrayToString(removeHeroUID) + ",";//被吃掉武将的UID列表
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
			
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//ROLE ID
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cResultType))//吃武将返回类型
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nExp))//状态
				return false;
			
			// The nested records and the UID array come back through out parameters, so each call
			// reassigns its field even when parsing then fails.
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out pointsData))//点数
				return false;
			if (!ProtocolBase.ParseArray(ref p, out removeHeroUID))//被吃掉武将的UID列表
				return false;

            return true;
        }
    }
}
