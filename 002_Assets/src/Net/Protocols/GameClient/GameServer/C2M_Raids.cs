/*
 * Holds the request to sweep a map a given number of times, with an unsigned map ID and a signed
 * count, and converts it to and from bytes and text. The map ID comes before the count in every
 * method.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求扫荡
    /// </summary>
    public class C2M_Raids : ProtocolBase
    {
        /// <summary>
        /// 地图ID
        /// </summary>
        public uint mapID = 0;

        /// <summary>
        /// 扫荡次数
        /// </summary>
        public int count = 0;

        public C2M_Raids()
        {
            ID = ProtocolID.C2M_Raids;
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
			// mapID is packed as unsigned and count as signed 32-bit; UnpackMembers reads them
			// with the matching Get_uint32 and Get_int32.
			packer.Pack_uint32(mapID);//地图ID
			packer.Pack_int32(count);//扫荡次数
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
			mapID = Unpacker.Get_uint32();//地图ID
			count = Unpacker.Get_int32();//扫荡次数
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
			formatString += mapID.ToString("x") + ",";//地图ID
			// Both print in hex, so map 300 with count 10 gives "12c,a,".
			formatString += count.ToString("x") + ",";//扫荡次数
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input succeeds without touching mapID or count.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Only the first "}," is looked for, so parsing resumes right after the base-class
				// group.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseUInt(ref p, ref mapID))//地图ID
				return false;
			
			// count is read only after mapID succeeds; a false return here leaves mapID already
			// set.
			if (!ProtocolBase.ParseInt(ref p, ref count))//扫荡次数
				return false;

            return true;
        }
    }
}
