/*
 * Holds a request to lock or unlock one hero, named by a 64-bit unique ID, with a flag saying
 * which, and converts it to and from bytes and text. The ID goes before the flag in every pack,
 * unpack, print and parse method.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求锁定武将
    /// </summary>
    public class C2M_LockHero : ProtocolBase
    {
        /// <summary>
        /// 武将唯一ID
        /// </summary>
        public Int64 lUniqID = 0;

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool bLock = false;

        public C2M_LockHero()
        {
            // The constructor tags the message with its protocol ID; bLock starts false until it
            // is set.
            ID = ProtocolID.C2M_LockHero;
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
			packer.Pack_int64(lUniqID);//武将唯一ID
			packer.Pack_boolean(bLock);//是否锁定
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
            // Index after the flag marks where this message ends within UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lUniqID = Unpacker.Get_int64();//武将唯一ID
			bLock = Unpacker.Get_boolean();//是否锁定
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
			formatString += lUniqID.ToString("x") + ",";//武将唯一ID
			// The flag prints as "1" for true and "0" for false rather than as True or False, so a
			// locked hero with ID 255 prints "ff,1,".
			formatString += (bLock == true ? "1" : "0") + ",";//是否锁定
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
			
			if (!ProtocolBase.ParseLong(ref p, ref lUniqID))//武将唯一ID
				return false;
			
			// The flag is taken only after the ID has been removed from p; if the ID fails, bLock
			// keeps its old value.
			if (!ProtocolBase.ParseBool(ref p, ref bLock))//是否锁定
				return false;

            return true;
        }
    }
}
