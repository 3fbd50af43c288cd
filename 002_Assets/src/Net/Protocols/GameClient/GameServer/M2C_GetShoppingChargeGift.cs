/*
 * Holds the server's reply to claiming a cumulative spending gift. It carries the gift list, a
 * result byte, accumulated recharge points, resource and point data, claimed records, updated
 * items, and a reward description string. PackMembers and UnpackMembers handle these eight fields
 * after the base fields in one fixed order, and DefaultToString and DefaultParse repeat that order
 * as comma-separated text. DefaultPack and DefaultUnpack add only the optional leading ID and the
 * index where unpacking stopped. Adding or reordering a field means changing all four member
 * methods the same way.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 领取累计消费礼包返回
    /// </summary>
    public class M2C_GetShoppingChargeGift : ProtocolBase
    {
        /// <summary>
        /// 累计消费礼包
        /// </summary>
        public ShoppingCharge[] shoppingChargeGifts = new ShoppingCharge[0];

        /// <summary>
        /// 结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 累计充值点数
        /// </summary>
        public int nAccPoints = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData aPointsData = new M2C_PointsData();

        /// <summary>
        /// 已领取记录
        /// </summary>
        public DB_SHOPPING_CHARGE_DATA[] dbShoppingChargeDatas = new DB_SHOPPING_CHARGE_DATA[0];

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] UpdateItem = new DB_ITEM_DATA[0];

        /// <summary>
        /// 奖励说明
        /// </summary>
        public string pRewardString = string.Empty;

        public M2C_GetShoppingChargeGift()
        {
            // Sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_GetShoppingChargeGift;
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
			// The order on the wire is gifts, result, points, resource data, point data, claimed
			// records, items, then text, and UnpackMembers reads them in exactly this sequence.
			packer.PackArray((ProtocolBase[])shoppingChargeGifts);//累计消费礼包
			packer.Pack_byte(cResult);//结果
			// nAccPoints is signed 32-bit; it is packed with Pack_int32 and read back with
			// Get_int32.
			packer.Pack_int32(nAccPoints);//累计充值点数
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(aPointsData, false);//点数
			packer.PackArray((ProtocolBase[])dbShoppingChargeDatas);//已领取记录
			packer.PackArray((ProtocolBase[])UpdateItem);//更新的道具
			// The reward text is the last field, so it ends the packed member data.
			packer.Pack_string(pRewardString);//奖励说明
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
            // Records where reading stopped, just past pRewardString.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			shoppingChargeGifts = Unpacker.GetArray_ProtocolBase<ShoppingCharge>();//累计消费礼包
			cResult = Unpacker.Get_byte();//结果
			nAccPoints = Unpacker.Get_int32();//累计充值点数
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			aPointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			dbShoppingChargeDatas = Unpacker.GetArray_ProtocolBase<DB_SHOPPING_CHARGE_DATA>();//已领取记录
			UpdateItem = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
			// Read last, matching its position in PackMembers.
			pRewardString = Unpacker.Get_string();//奖励说明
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
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])shoppingChargeGifts) + ",";//累计消费礼包
			formatString += cResult.ToString("x") + ",";//结果
			// Written as hex, so 1000 becomes "3e8,"; a negative value prints in 32-bit
			// two's-complement form, so -1 becomes "ffffffff,".
			formatString += nAccPoints.ToString("x") + ",";//累计充值点数
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + aPointsData.ToString() + "}" + ",";//点数
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])dbShoppingChargeDatas) + ",";//已领取记录
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateItem) + ",";//更新的道具
			// The string is appended as it is, with no hex conversion and no braces.
			formatString += pRewardString + ",";//奖励说明
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and changes no field.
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
			
			// The steps run in DefaultToString order. The first failing step returns false, and
			// fields after it keep their previous values.
			if (!ProtocolBase.ParseArray<ShoppingCharge>(ref p, out shoppingChargeGifts))//累计消费礼包
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//结果
				return false;
			
			// ParseInt receives the hex text written for nAccPoints.
			if (!ProtocolBase.ParseInt(ref p, ref nAccPoints))//累计充值点数
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out aPointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseArray<DB_SHOPPING_CHARGE_DATA>(ref p, out dbShoppingChargeDatas))//已领取记录
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out UpdateItem))//更新的道具
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pRewardString))//奖励说明
				return false;
			
            return true;
        }
    }
}
