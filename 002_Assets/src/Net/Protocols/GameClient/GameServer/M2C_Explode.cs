/*
 * Carries the server's reply to decomposing a hero: a result byte, account resource and point
 * snapshots, updated items, the decomposed hero record, a comment string and the IDs of gained
 * items. PackMembers and UnpackMembers move the seven members after the base class fields in one
 * order. The members mix single nested messages, typed arrays, a string and a uint array, so each
 * member's call pair must match on both sides. DefaultToString and DefaultParse walk the same
 * seven members as text.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 分解返回
    /// </summary>
    public class M2C_Explode : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData pointsData = new M2C_PointsData();

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] UpdateItem = new DB_ITEM_DATA[0];

        /// <summary>
        /// 被分解的武将
        /// </summary>
        public DB_HERO_DATA HeroDBdata = new DB_HERO_DATA();

        /// <summary>
        /// 说明
        /// </summary>
        public string pComment = string.Empty;

        /// <summary>
        /// 获得的道具
        /// </summary>
        public uint[] GetItemIDs = new uint[0];

        public M2C_Explode()
        {
            ID = ProtocolID.M2C_Explode;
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
			// The field named cType is the one documented as the result; it is packed first and
			// read first.
			packer.Pack_byte(cType);//结果
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(pointsData, false);//点数
			packer.PackArray((ProtocolBase[])UpdateItem);//更新的道具
			// A single hero record is packed as a nested message without an ID, unlike UpdateItem,
			// which is packed as an array.
			packer.PackProtocolBase(HeroDBdata, false);//被分解的武将
			packer.Pack_string(pComment);//说明
			packer.PackArray(GetItemIDs);//获得的道具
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
			cType = Unpacker.Get_byte();//结果
			// The resource and point snapshots are read as nested messages in the same positions
			// they were packed.
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			pointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			UpdateItem = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
			HeroDBdata = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);//被分解的武将
			// The string is read between the hero record and the item IDs, exactly where
			// Pack_string placed it.
			pComment = Unpacker.Get_string();//说明
			GetItemIDs = Unpacker.GetArray_uint32();//获得的道具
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
			formatString += cType.ToString("x") + ",";//结果
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + pointsData.ToString() + "}" + ",";//点数
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateItem) + ",";//更新的道具
			formatString += "{" + HeroDBdata.ToString() + "}" + ",";//被分解的武将
			// The comment is appended as it is, with no braces around it.
			formatString += pComment + ",";//说明
			formatString += ProtocolBase.ArrayToString(GetItemIDs) + ",";//获得的道具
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
			
			// Parsing stops at the first failing member and returns false; members parsed before
			// it keep their new values.
			if (!ProtocolBase.ParseByte(ref p, ref cType))//结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out pointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out UpdateItem))//更新的道具
				return false;
			
			// ParseProtocol fills HeroDBdata through out, so the hero record field is reassigned
			// rather than read.
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out HeroDBdata))//被分解的武将
				return false;
			
			// pComment is passed by ref, unlike the out arguments around it.
			if (!ProtocolBase.ParseString(ref p, ref pComment))//说明
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out GetItemIDs))//获得的道具
				return false;
			
            return true;
        }
    }
}
