/*
 * Links a 64-bit role value with a technology identifier, and converts the pair between a binary
 * buffer and a comma-separated text line. In both directions the pair comes after the base class's
 * members.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 科技数据
    /// </summary>
    public class DB_TECH_DATA : ProtocolBase
    {
        /// <summary>
        /// ROLE ID
        /// </summary>
        public long lAccID = 0;

        /// <summary>
        /// 科技编号
        /// </summary>
        public uint uTechID = 0;

        public DB_TECH_DATA()
        {
            ID = ProtocolID.DB_TECH_DATA;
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
			
            // The buffer holds the optional ID, the base members, lAccID and uTechID, in that
            // order.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_int64(lAccID);//ROLE ID
			packer.Pack_uint32(uTechID);//科技编号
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
            // Whether unpackID is set must agree with how the buffer was packed. Otherwise the ID
            // word and the field data are read out of step.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lAccID = Unpacker.Get_int64();//ROLE ID
			uTechID = Unpacker.Get_uint32();//科技编号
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
			// A negative lAccID prints as 16 hex digits in two's complement; for example, -1 gives
			// "ffffffffffffffff".
			formatString += lAccID.ToString("x") + ",";//ROLE ID
			formatString += uTechID.ToString("x") + ",";//科技编号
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
				// When the base parser leaves p at "},", the index is 0 and p becomes the text
				// just after it.
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseLong(ref p, ref lAccID))//ROLE ID
				return false;
			
			// uTechID is parsed last, matching its final position in DefaultToString.
			if (!ProtocolBase.ParseUInt(ref p, ref uTechID))//科技编号
				return false;
			
            return true;
        }
    }
}
