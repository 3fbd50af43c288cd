/*
 * Represents a shop purchase request with a currency byte and three unsigned 32-bit values for
 * count, item and index. Every conversion path, binary and text, visits the base fields first and
 * then cCurrency, uCount, uShopID and uIndex in that order. Reordering one method without the
 * others puts values into the wrong fields.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求购买商店物品
    /// </summary>
    public class C2M_BuyShopItem : ProtocolBase
    {
        /// <summary>
        /// 货币类型
        /// </summary>
        public byte cCurrency = 0;

        /// <summary>
        /// 购买数量
        /// </summary>
        public uint uCount = 0;

        /// <summary>
        /// 商品ID
        /// </summary>
        public uint uShopID = 0;

        /// <summary>
        /// 商品索引
        /// </summary>
        public uint uIndex = 0;

        /// <summary>
        /// ID is set here, so a new instance packed with packID true starts with this protocol's ID
        /// unless ID is changed afterwards.
        /// </summary>
        public C2M_BuyShopItem()
        {
            ID = ProtocolID.C2M_BuyShopItem;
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
			// The three uint32 fields sit next to each other, so swapping uCount, uShopID or
			// uIndex would not change the buffer size; only the values would land in the wrong
			// fields.
			base.PackMembers(ref packer);	
			packer.Pack_byte(cCurrency);//货币类型
			packer.Pack_uint32(uCount);//购买数量
			packer.Pack_uint32(uShopID);//商品ID
			packer.Pack_uint32(uIndex);//商品索引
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
			cCurrency = Unpacker.Get_byte();//货币类型
			uCount = Unpacker.Get_uint32();//购买数量
			uShopID = Unpacker.Get_uint32();//商品ID
			uIndex = Unpacker.Get_uint32();//商品索引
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
			formatString += cCurrency.ToString("x") + ",";//货币类型
			// Counts are written in hex too: buying 16 items writes 10, not 16.
			formatString += uCount.ToString("x") + ",";//购买数量
			formatString += uShopID.ToString("x") + ",";//商品ID
			formatString += uIndex.ToString("x") + ",";//商品索引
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
			
			// Values are taken in the order DefaultToString writes them; returning false on the
			// first failed field leaves all later fields unchanged.
			if (!ProtocolBase.ParseByte(ref p, ref cCurrency))//货币类型
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uCount))//购买数量
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uShopID))//商品ID
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uIndex))//商品索引
				return false;

            return true;
        }
    }
}
