/*
 * Carries the server's reply to a raid on a stage. It holds a result byte, the stage number and
 * raid count, nested resource data, the items and heroes gained, experience and money totals, and
 * two reward arrays. PackMembers writes all eleven fields in a fixed order that UnpackMembers,
 * DefaultToString and DefaultParse each follow. GetAndSetResult exposes the raw result byte as the
 * RESULT enum. DefaultPack and DefaultUnpack add an optional leading protocol ID, which must be
 * enabled or disabled on both ends alike.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 扫荡返回
    /// </summary>
    public class M2C_Raids : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// Success is the only member and takes the value 0, the same as cResult's initial
            /// value.
            /// </summary>
            Success,
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 关卡编号
        /// </summary>
        public uint uMapID = 0;

        /// <summary>
        /// 扫荡次数
        /// </summary>
        public int raidsCount = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 获得的道具
        /// </summary>
        public DB_ITEM_DATA[] addRewardItems = new DB_ITEM_DATA[0];

        /// <summary>
        /// 获得的武将
        /// </summary>
        public DB_HERO_DATA[] addHeros = new DB_HERO_DATA[0];

        /// <summary>
        /// 获得的经验
        /// </summary>
        public int nAddPlayerExp = 0;

        /// <summary>
        /// 获得的熔炉经验
        /// </summary>
        public int nAddMeltingPotExp = 0;

        /// <summary>
        /// 获得的金钱
        /// </summary>
        public int nAddMoney = 0;

        /// <summary>
        /// 奖励道具
        /// </summary>
        public uint[] addRewardItemIDs = new uint[0];

        /// <summary>
        /// 奖励道具数
        /// </summary>
        public int[] addRewardItemNums = new int[0];

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // Casts the raw byte without checking it: 0 gives Success, and any other byte gives an
            // enum value with no name.
            get { return (RESULT)cResult; }
        }

        public M2C_Raids()
        {
            ID = ProtocolID.M2C_Raids;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// When packID is true, the ID is written before every member, so the unpacking side
			// must read it with unpackID true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// Field order here is the wire layout. UnpackMembers reads the byte, the uint, the
			// int, the nested data, the two object arrays, the three ints and then the two plain
			// arrays in exactly this sequence.
			packer.Pack_byte(cResult);//返回结果
			packer.Pack_uint32(uMapID);//关卡编号
			packer.Pack_int32(raidsCount);//扫荡次数
			// The false flag is passed to GetProtocolBase as well, so both sides handle the nested
			// resource data the same way.
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackArray((ProtocolBase[])addRewardItems);//获得的道具
			packer.PackArray((ProtocolBase[])addHeros);//获得的武将
			packer.Pack_int32(nAddPlayerExp);//获得的经验
			packer.Pack_int32(nAddMeltingPotExp);//获得的熔炉经验
			packer.Pack_int32(nAddMoney);//获得的金钱
			// The item IDs and their counts are packed as two separate arrays, one after the
			// other.
			packer.PackArray(addRewardItemIDs);//奖励道具
			packer.PackArray(addRewardItemNums);//奖励道具数
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				// Reads the ID only when unpackID is true. It must match the packID used when the
				// data was built.
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Records how far the reader advanced, the end of the last reward array.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//返回结果
			uMapID = Unpacker.Get_uint32();//关卡编号
			raidsCount = Unpacker.Get_int32();//扫荡次数
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			addRewardItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//获得的道具
			addHeros = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//获得的武将
			nAddPlayerExp = Unpacker.Get_int32();//获得的经验
			nAddMeltingPotExp = Unpacker.Get_int32();//获得的熔炉经验
			nAddMoney = Unpacker.Get_int32();//获得的金钱
			addRewardItemIDs = Unpacker.GetArray_uint32();//奖励道具
			addRewardItemNums = Unpacker.GetArray_int32();//奖励道具数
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
			// Numbers are written in hex. A raidsCount of 10 appears as "a,", and nAddMoney of
			// 1000 as "3e8,".
			formatString += cResult.ToString("x") + ",";//返回结果
			formatString += uMapID.ToString("x") + ",";//关卡编号
			formatString += raidsCount.ToString("x") + ",";//扫荡次数
			// Braces mark where the nested resource data's own comma-separated text begins and
			// ends.
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])addRewardItems) + ",";//获得的道具
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])addHeros) + ",";//获得的武将
			formatString += nAddPlayerExp.ToString("x") + ",";//获得的经验
			formatString += nAddMeltingPotExp.ToString("x") + ",";//获得的熔炉经验
			formatString += nAddMoney.ToString("x") + ",";//获得的金钱
			formatString += ProtocolBase.ArrayToString(addRewardItemIDs) + ",";//奖励道具
			formatString += ProtocolBase.ArrayToString(addRewardItemNums) + ",";//奖励道具数
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input returns true without changing any field.
			if (p == string.Empty)
				return true;
			// A '{' at the start means the base block is present. It is stripped, parsed by the
			// base, and skipped up to and including its closing "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// The fields are parsed in the order DefaultToString wrote them. Any failure returns
			// false and leaves later fields as they were.
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uMapID))//关卡编号
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref raidsCount))//扫荡次数
				return false;
			
			// Replaces accResData with whatever ParseProtocol produces from the braced block.
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out addRewardItems))//获得的道具
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out addHeros))//获得的武将
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAddPlayerExp))//获得的经验
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAddMeltingPotExp))//获得的熔炉经验
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAddMoney))//获得的金钱
				return false;
			
			// The two plain reward arrays are read last, IDs before counts, to match the write
			// order.
			if (!ProtocolBase.ParseArray(ref p, out addRewardItemIDs))//奖励道具
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out addRewardItemNums))//奖励道具数
				return false;
			
            return true;
        }
    }
}
