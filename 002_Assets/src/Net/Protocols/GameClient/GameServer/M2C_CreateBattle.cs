/*
 * Reply to a battle creation request, carrying the result type, map number, helper friend,
 * resource data, enemy heroes, drop bonus, tech ids and battle start time. Scalars, two nested
 * records, an array of CHeroData and a uint array are packed in one fixed order after the base
 * class fields, and UnpackMembers reads them back in that order. DefaultToString writes the same
 * sequence as comma-separated text, with nested records in braces, and DefaultParse consumes it in
 * that order. Every field change has to be made in all four methods.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 建立战斗返回
    /// </summary>
    public class M2C_CreateBattle : ProtocolBase
    {
        /// <summary>
        /// 结果 (C2M_CreateBattle.ResultType)
        /// </summary>
        public byte cResultType = 0;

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
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 敌方武将
        /// </summary>
        public CHeroData[] RightHeros = new CHeroData[0];

        /// <summary>
        /// 掉落加成
        /// </summary>
        public float fDropRateBonus = 0f;

        /// <summary>
        /// 科技
        /// </summary>
        public uint[] uTechDataIDs = new uint[0];

        /// <summary>
        /// 战斗开始时间
        /// </summary>
        public long lBattleStartTime = 0;

        /// <summary>
        /// Sets the ID that DefaultPack writes when packID is true.
        /// </summary>
        public M2C_CreateBattle()
        {
            ID = ProtocolID.M2C_CreateBattle;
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
			// Packed as a raw byte; the comment points to C2M_CreateBattle.ResultType for its
			// meaning, which this class does not check.
			packer.Pack_byte(cResultType);//结果 (C2M_CreateBattle.ResultType)
			packer.Pack_uint32(uMapID);//关卡编号
			packer.PackProtocolBase(FriendData, false);//助战好友
			packer.PackProtocolBase(accResData, false);//资源数据
			// The cast lets the ProtocolBase array overload of PackArray write the enemy heroes
			// without copying the array.
			packer.PackArray((ProtocolBase[])RightHeros);//敌方武将
			packer.Pack_float(fDropRateBonus);//掉落加成
			// The uint[] overload is used here, and UnpackMembers reads it back with
			// GetArray_uint32.
			packer.PackArray(uTechDataIDs);//科技
			packer.Pack_int64(lBattleStartTime);//战斗开始时间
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
            // Records the unpacker's Index after lBattleStartTime, the last field.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResultType = Unpacker.Get_byte();//结果 (C2M_CreateBattle.ResultType)
			uMapID = Unpacker.Get_uint32();//关卡编号
			// Both nested records are replaced by the objects GetProtocolBase returns, each read
			// with the same false flag used when packing.
			FriendData = Unpacker.GetProtocolBase<CLIENT_FRIEND_DATA>(false);//助战好友
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			RightHeros = Unpacker.GetArray_ProtocolBase<CHeroData>();//敌方武将
			fDropRateBonus = Unpacker.Get_float();//掉落加成
			uTechDataIDs = Unpacker.GetArray_uint32();//科技
			lBattleStartTime = Unpacker.Get_int64();//战斗开始时间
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
			formatString += cResultType.ToString("x") + ",";//结果 (C2M_CreateBattle.ResultType)
			formatString += uMapID.ToString("x") + ",";//关卡编号
			formatString += "{" + FriendData.ToString() + "}" + ",";//助战好友
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])RightHeros) + ",";//敌方武将
			// InvariantCulture always writes a '.' decimal point, so 1.5 prints as "1.5" and never
			// "1,5", which would add an extra comma-separated field.
			formatString += fDropRateBonus.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";//掉落加成
			// The uint array has its own ArrayToString overload and takes up one element of the
			// list.
			formatString += ProtocolBase.ArrayToString(uTechDataIDs) + ",";//科技
			formatString += lBattleStartTime.ToString("x") + ",";//战斗开始时间
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// The base class block is parsed and skipped through its first "}," before any field
			// of this class is read.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cResultType))//结果 (C2M_CreateBattle.ResultType)
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uMapID))//关卡编号
				return false;
			
			// The nested records and both arrays are out arguments, so each is reassigned by its
			// call even when that call fails.
			if (!ProtocolBase.ParseProtocol<CLIENT_FRIEND_DATA>(ref p, out FriendData))//助战好友
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseArray<CHeroData>(ref p, out RightHeros))//敌方武将
				return false;
			
			if (!ProtocolBase.ParseFloat(ref p, ref fDropRateBonus))//掉落加成
				return false;
			
			// Type inference picks the uint[] overload of ParseArray from uTechDataIDs, matching
			// the uint array printed by DefaultToString.
			if (!ProtocolBase.ParseArray(ref p, out uTechDataIDs))//科技
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lBattleStartTime))//战斗开始时间
				return false;
			
            return true;
        }
    }
}
