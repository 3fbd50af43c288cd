/*
 * Carries a request to start expeditions with three arrays: hero unique IDs, group IDs and index
 * bytes. Every conversion handles them in the same order, 64-bit, then 32-bit, then byte, after
 * the base class part. The arrays start as null until they are set or unpacked.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求开始探险
    /// </summary>
    public class C2M_StartAdvanture : ProtocolBase
    {
        /// <summary>
        /// 武将唯一ID列表
        /// </summary>
        public Int64[] lHeroUniqIDs = null;

        /// <summary>
        /// 探险组ID列表
        /// </summary>
        public int[] nGroupIDs = null;

        /// <summary>
        /// 探险索引列表
        /// </summary>
        public byte[] cIndexs = null;

        public C2M_StartAdvanture()
        {
            ID = ProtocolID.C2M_StartAdvanture;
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
			// Each PackArray overload is picked at compile time from the array's element type.
			// That type must match the GetArray_ call used for the same field in UnpackMembers.
			packer.PackArray(lHeroUniqIDs);//武将唯一ID列表
			packer.PackArray(nGroupIDs);//探险组ID列表
			packer.PackArray(cIndexs);//探险索引列表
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
			// Read back in pack order; a mismatch in element type or order would misplace the
			// fields that follow.
			lHeroUniqIDs = Unpacker.GetArray_int64();//武将唯一ID列表
			nGroupIDs = Unpacker.GetArray_int32();//探险组ID列表
			cIndexs = Unpacker.GetArray_byte();//探险索引列表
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
			// ArrayToString gives each array its text form, and the three pieces are joined with
			// commas in pack order.
			formatString += ProtocolBase.ArrayToString(lHeroUniqIDs) + ",";//武将唯一ID列表
			formatString += ProtocolBase.ArrayToString(nGroupIDs) + ",";//探险组ID列表
			formatString += ProtocolBase.ArrayToString(cIndexs) + ",";//探险索引列表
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
			
			// Arrays are filled through out parameters, so each array that is parsed gets
			// replaced. A failure stops before the later arrays are parsed.
			if (!ProtocolBase.ParseArray(ref p, out lHeroUniqIDs))//武将唯一ID列表
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out nGroupIDs))//探险组ID列表
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out cIndexs))//探险索引列表
				return false;

            return true;
        }
    }
}
