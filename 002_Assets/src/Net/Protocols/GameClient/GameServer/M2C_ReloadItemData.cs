/*
 * Carries a full list of item records from the server, with no result code. The one array passes
 * through the binary packer and unpacker and through the shared comma-separated text form. The
 * packID and unpackID flags must match across the two ends.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 道具数据
    /// </summary>
    public class M2C_ReloadItemData : ProtocolBase
    {
        /// <summary>
        /// 道具
        /// </summary>
        public DB_ITEM_DATA[] ItemData = new DB_ITEM_DATA[0];

        public M2C_ReloadItemData()
        {
            ID = ProtocolID.M2C_ReloadItemData;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			if(packID)
    	       packer.PackU32((uint)ID);
               
			// Writes the base members first and then the item array, the same order UnpackMembers
			// reads.
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The cast passes the same array as ProtocolBase[] without copying it.
			packer.PackArray((ProtocolBase[])ItemData);//道具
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
            // Keeps the position after the item array, which is where this message's data ends.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Replaces ItemData with a new array read from the data.
			ItemData = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//道具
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
			// With an empty base part, output starts with "{}," before the item array text.
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])ItemData) + ",";//道具
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text returns true and keeps the current ItemData.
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
			
			// The item array is the only field, so its result decides whether the parse succeeds.
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out ItemData))//道具
				return false;
			
            return true;
        }
    }
}
