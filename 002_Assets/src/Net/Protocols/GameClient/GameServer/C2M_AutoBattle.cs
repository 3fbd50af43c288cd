/*
 * Carries an automatic battle request made of a signed seed and an unsigned map ID, and converts
 * it to and from a byte buffer and a comma-separated text line. Pack and unpack both start with
 * the base class fields and then handle nSeed before uMapID.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求自动战斗
    /// </summary>
    public class C2M_AutoBattle : ProtocolBase
    {
        /// <summary>
        /// 战斗随机种子
        /// </summary>
        public int nSeed = 0;

        /// <summary>
        /// 地图ID
        /// </summary>
        public uint uMapID = 0;

        public C2M_AutoBattle()
        {
            ID = ProtocolID.C2M_AutoBattle;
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
			// nSeed is packed with the signed 32-bit writer and read back with the signed reader,
			// matching its int type.
			packer.Pack_int32(nSeed);//战斗随机种子
			packer.Pack_uint32(uMapID);//地图ID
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
			// If an ID was requested it has already been read here, so member reading starts right
			// after it.
			UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nSeed = Unpacker.Get_int32();//战斗随机种子
			uMapID = Unpacker.Get_uint32();//地图ID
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
			// Hex formatting of a negative int shows its two's-complement bits: nSeed -1 becomes
			// ffffffff, and uMapID 26 becomes 1a.
			formatString += nSeed.ToString("x") + ",";//战斗随机种子
			formatString += uMapID.ToString("x") + ",";//地图ID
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
			
			// ParseInt is used for the seed and ParseUInt for the map, mirroring the signed and
			// unsigned types that DefaultToString writes.
			if (!ProtocolBase.ParseInt(ref p, ref nSeed))//战斗随机种子
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uMapID))//地图ID
				return false;

            return true;
        }
    }
}
