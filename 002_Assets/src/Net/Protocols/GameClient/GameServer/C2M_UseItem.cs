/*
 * Request to use an item: it carries the item's unique ID and a use count, and converts them to
 * bytes and to text and back again. DefaultPack and DefaultUnpack wrap PackMembers and
 * UnpackMembers. Both write or read the base members first, then lUniqID, then uUseNum. The text
 * methods use that same order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求使用物品
    /// </summary>
    public class C2M_UseItem : ProtocolBase
    {
        /// <summary>
        /// 物品唯一ID
        /// </summary>
        public Int64 lUniqID = 0;

        /// <summary>
        /// 使用数量
        /// </summary>
        public uint uUseNum = 0;

        public C2M_UseItem()
        {
            // With the ID set here, a packed message carries the right tag. An object unpacked
            // without reading its tag still reports this type.
            ID = ProtocolID.C2M_UseItem;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// If packID is false, the tag is left out, so the reader must call DefaultUnpack with
			// unpackID false.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			// The base members come first on both sides. A new field must be added here and at the
			// same place in UnpackMembers.
			base.PackMembers(ref packer);	
			packer.Pack_int64(lUniqID);//物品唯一ID
			packer.Pack_uint32(uUseNum);//使用数量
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
            // Keeps the reader's position after uUseNum, which is where any following bytes begin.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lUniqID = Unpacker.Get_int64();//物品唯一ID
			uUseNum = Unpacker.Get_uint32();//使用数量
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
			// Numbers are written in lowercase hex. With an empty base, lUniqID 255 and uUseNum 3,
			// the text is "{},ff,3,".
			formatString += lUniqID.ToString("x") + ",";//物品唯一ID
			formatString += uUseNum.ToString("x") + ",";//使用数量
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves both fields as they were.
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
			
			if (!ProtocolBase.ParseLong(ref p, ref lUniqID))//物品唯一ID
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uUseNum))//使用数量
				return false;

            return true;
        }
    }
}
