/*
 * Carries a client request that names one item by its 64-bit unique ID and gives a quantity to
 * sell, and converts it both ways between a binary buffer and a comma-separated text line.
 * DefaultPack and DefaultUnpack wrap PackMembers and UnpackMembers. Those two handle the base
 * class's fields first and then this class's two fields in the same order. DefaultToString and
 * DefaultParse keep that same sequence in text.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求出售物品
    /// </summary>
    public class C2M_SellItem : ProtocolBase
    {
        /// <summary>
        /// 物品唯一ID
        /// </summary>
        public Int64 lItemUniqueID = 0;

        /// <summary>
        /// 出售数量
        /// </summary>
        public uint uSellNum = 0;

        public C2M_SellItem()
        {
            // Setting ID here means a newly built request already carries its message type before
            // any packing is done.
            ID = ProtocolID.C2M_SellItem;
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
			// The base members are packed before this class's fields, and UnpackMembers reads the
			// base first as well, so the two sides line up.
			base.PackMembers(ref packer);	
			packer.Pack_int64(lItemUniqueID);//物品唯一ID
			packer.Pack_uint32(uSellNum);//出售数量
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
			// These reads must keep the widths and order that PackMembers writes: signed 64-bit,
			// then unsigned 32-bit. Swapping or resizing either one would misread both values.
			lItemUniqueID = Unpacker.Get_int64();//物品唯一ID
			uSellNum = Unpacker.Get_uint32();//出售数量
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
			// Example: with an empty base string, item ID 255 and count 3, the result is
			// "{},ff,3,".
			formatString += lItemUniqueID.ToString("x") + ",";//物品唯一ID
			formatString += uSellNum.ToString("x") + ",";//出售数量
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
			
			if (!ProtocolBase.ParseLong(ref p, ref lItemUniqueID))//物品唯一ID
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uSellNum))//出售数量
				return false;

            return true;
        }
    }
}
