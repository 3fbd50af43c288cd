/*
 * Holds one adventure slot: a slot index byte, an adventure group number, a hero unique ID and a
 * finish time. These fields are packed, unpacked, printed and parsed in that order after the base
 * members. Changing the order or the type of a field in one method but not the others breaks the
 * round trip.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 冒险数据
    /// </summary>
    public class DB_ADVANTURE_DATA : ProtocolBase
    {
        /// <summary>
        /// 冒险栏位
        /// </summary>
        public byte cAdvantureIndex = 0;

        /// <summary>
        /// 冒险组编号
        /// </summary>
        public uint uAdvantureGroupID = 0;

        /// <summary>
        /// 武将UID
        /// </summary>
        public long lHeroUniqueID = 0;

        /// <summary>
        /// 完成时间
        /// </summary>
        public long lFinishTime = 0;

        public DB_ADVANTURE_DATA()
        {
            // Fixes the tag that DefaultPack writes when packID is true.
            ID = ProtocolID.DB_ADVANTURE_DATA;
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
			// The widths are mixed: one byte, one 32-bit value and two 64-bit values.
			// UnpackMembers reads the same widths, so changing a field's type means changing both
			// calls.
			packer.Pack_byte(cAdvantureIndex);//冒险栏位
			packer.Pack_uint32(uAdvantureGroupID);//冒险组编号
			packer.Pack_int64(lHeroUniqueID);//武将UID
			packer.Pack_int64(lFinishTime);//完成时间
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
            // Keeps the reader's position after lFinishTime, where any following data starts.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cAdvantureIndex = Unpacker.Get_byte();//冒险栏位
			uAdvantureGroupID = Unpacker.Get_uint32();//冒险组编号
			lHeroUniqueID = Unpacker.Get_int64();//武将UID
			lFinishTime = Unpacker.Get_int64();//完成时间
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
			// Slot 2, group 1001 and hero ID 255 print as "2,3e9,ff," after the base part,
			// followed by the finish time in hex.
			formatString += cAdvantureIndex.ToString("x") + ",";//冒险栏位
			formatString += uAdvantureGroupID.ToString("x") + ",";//冒险组编号
			formatString += lHeroUniqueID.ToString("x") + ",";//武将UID
			formatString += lFinishTime.ToString("x") + ",";//完成时间
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace means the base's text comes first. It is parsed, then skipped up to
			// the first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// A false return here leaves all four fields untouched. A false at a later step keeps
			// the values already parsed.
			if (!ProtocolBase.ParseByte(ref p, ref cAdvantureIndex))//冒险栏位
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uAdvantureGroupID))//冒险组编号
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lHeroUniqueID))//武将UID
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lFinishTime))//完成时间
				return false;
			
            return true;
        }
    }
}
