/*
 * Carries the money-tree result: a result byte, updated resource data, the player's member data,
 * the money gained, and the item IDs and counts gained. PackMembers and UnpackMembers must visit
 * these fields in one order after the base members. DefaultToString and DefaultParse give the
 * comma-separated text form in that order, with the numbers printed in lowercase hex.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 摇钱树返回
    /// </summary>
    public class M2C_PlayMoneyTree : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte aResult = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 自己的成员数据
        /// </summary>
        public MemberObj memberObj = new MemberObj();

        /// <summary>
        /// 获得的金钱
        /// </summary>
        public int nAddMoney = 0;

        /// <summary>
        /// 获得的道具
        /// </summary>
        public uint[] itemXID = new uint[0];

        /// <summary>
        /// 获得的道具数
        /// </summary>
        public int[] itemCount = new int[0];

        public M2C_PlayMoneyTree()
        {
            ID = ProtocolID.M2C_PlayMoneyTree;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID is written only when packID is true, and the reader's unpackID must match it.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(aResult);//结果
			// Both nested objects use false here, as their GetProtocolBase calls do when reading.
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(memberObj, false);//自己的成员数据
			packer.Pack_int32(nAddMoney);//获得的金钱
			// itemXID and itemCount are written and read as two separate arrays; nothing in this
			// class ties their lengths together.
			packer.PackArray(itemXID);//获得的道具
			packer.PackArray(itemCount);//获得的道具数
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
            // UnpackedIndex records where this message's bytes ended.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			aResult = Unpacker.Get_byte();//结果
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			memberObj = Unpacker.GetProtocolBase<MemberObj>(false);//自己的成员数据
			nAddMoney = Unpacker.Get_int32();//获得的金钱
			itemXID = Unpacker.GetArray_uint32();//获得的道具
			// itemCount is read as signed 32-bit values, while itemXID is read as unsigned ones.
			itemCount = Unpacker.GetArray_int32();//获得的道具数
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
			// aResult and nAddMoney print in hex, so an nAddMoney of 300 appears as "12c,".
			formatString += aResult.ToString("x") + ",";//结果
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + memberObj.ToString() + "}" + ",";//自己的成员数据
			formatString += nAddMoney.ToString("x") + ",";//获得的金钱
			formatString += ProtocolBase.ArrayToString(itemXID) + ",";//获得的道具
			formatString += ProtocolBase.ArrayToString(itemCount) + ",";//获得的道具数
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text returns true and leaves all fields unchanged.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// After the base parses its part, the text through the first "}," is skipped.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref aResult))//结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<MemberObj>(ref p, out memberObj))//自己的成员数据
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAddMoney))//获得的金钱
				return false;
			
			// The ParseArray overload is picked from the type of the out argument, uint[] here and
			// int[] on the next call.
			if (!ProtocolBase.ParseArray(ref p, out itemXID))//获得的道具
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out itemCount))//获得的道具数
				return false;
			
            return true;
        }
    }
}
