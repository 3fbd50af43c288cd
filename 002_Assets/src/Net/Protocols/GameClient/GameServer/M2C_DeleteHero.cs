/*
 * Carries a notice from the server listing the unique IDs of deleted heroes as an array of 64-bit
 * integers. Binary packing and unpacking go through PackMembers and UnpackMembers, which handle
 * the base class fields before the array. DefaultParse reads the text form that DefaultToString
 * writes, field by field in the same order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 删除武将通知
    /// </summary>
    public class M2C_DeleteHero : ProtocolBase
    {
        /// <summary>
        /// 被删除武将的UID列表
        /// </summary>
        public long[] HerolUniqIDs = new long[0];

        public M2C_DeleteHero()
        {
            ID = ProtocolID.M2C_DeleteHero;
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
			packer.PackArray(HerolUniqIDs);//被删除武将的UID列表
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
			// Replaces the whole array with the one just read, so IDs from an earlier unpack are
			// not kept.
			HerolUniqIDs = Unpacker.GetArray_int64();//被删除武将的UID列表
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
			formatString += ProtocolBase.ArrayToString(HerolUniqIDs) + ",";//被删除武将的UID列表
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves the existing array untouched.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Skips to just past the first "}," so the array text is read from right after the
				// base class block.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseArray(ref p, out HerolUniqIDs))//被删除武将的UID列表
				return false;
			
            return true;
        }
    }
}
