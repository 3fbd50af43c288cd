/*
 * Sends the client a list of marquee entries held in one array. On pack it is written after the
 * base members, and on unpack it is read back from the same position. DefaultToString and
 * DefaultParse give the matching text form, with the base group in braces placed before the array.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 跑马灯
    /// </summary>
    public class M2C_MARQUEE_DATA : ProtocolBase
    {
        /// <summary>
        /// 跑马灯
        /// </summary>
        public DB_MARQUEE_DATA[] marquee = new DB_MARQUEE_DATA[0];

        public M2C_MARQUEE_DATA()
        {
            ID = ProtocolID.M2C_MARQUEE_DATA;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID is written only when packID is true, and the reader's unpackID flag must
			// agree with it.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.PackArray((ProtocolBase[])marquee);//跑马灯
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
            // UnpackedIndex keeps the unpacker's end position so a caller can find the bytes that
            // follow this message.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			marquee = Unpacker.GetArray_ProtocolBase<DB_MARQUEE_DATA>();//跑马灯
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
			// The array text is followed by a comma, like every field in these messages.
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])marquee) + ",";//跑马灯
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text returns true and keeps the current array.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// After the base parses its part, everything through the first "}," is dropped so
				// the array starts at the head of p.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseArray<DB_MARQUEE_DATA>(ref p, out marquee))//跑马灯
				return false;
			
            return true;
        }
    }
}
