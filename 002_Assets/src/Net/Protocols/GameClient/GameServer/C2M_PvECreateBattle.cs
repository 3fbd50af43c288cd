/*
 * Holds the request to start a PvE battle with four hero unique IDs, one for each of four slots,
 * and converts it to and from bytes and text. Every method handles the slots in the same sequence,
 * FU, BU, FD, BD, after the base-class fields. The position of each slot in both the bytes and the
 * text is fixed by that order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求创建PvE战斗
    /// </summary>
    public class C2M_PvECreateBattle : ProtocolBase
    {
        /// <summary>
        /// 前上武将唯一ID
        /// </summary>
        public Int64 lHeroiIDFU = 0;

        /// <summary>
        /// 后上武将唯一ID
        /// </summary>
        public Int64 lHeroiIDBU = 0;

        /// <summary>
        /// 前下武将唯一ID
        /// </summary>
        public Int64 lHeroiIDFD = 0;

        /// <summary>
        /// 后下武将唯一ID
        /// </summary>
        public Int64 lHeroiIDBD = 0;

        public C2M_PvECreateBattle()
        {
            ID = ProtocolID.C2M_PvECreateBattle;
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
			// The four IDs go out as consecutive signed 64-bit values in the order FU, BU, FD, BD;
			// UnpackMembers has to read them in exactly this order, or heroes land in the wrong
			// slots.
			base.PackMembers(ref packer);	
			packer.Pack_int64(lHeroiIDFU);//前上武将唯一ID
			packer.Pack_int64(lHeroiIDBU);//后上武将唯一ID
			packer.Pack_int64(lHeroiIDFD);//前下武将唯一ID
			packer.Pack_int64(lHeroiIDBD);//后下武将唯一ID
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
			lHeroiIDFU = Unpacker.Get_int64();//前上武将唯一ID
			lHeroiIDBU = Unpacker.Get_int64();//后上武将唯一ID
			lHeroiIDFD = Unpacker.Get_int64();//前下武将唯一ID
			lHeroiIDBD = Unpacker.Get_int64();//后下武将唯一ID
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
			// Each ID prints in hex with a trailing comma; IDs 1, 2, 10 and 255 give "1,2,a,ff,".
			formatString += lHeroiIDFU.ToString("x") + ",";//前上武将唯一ID
			formatString += lHeroiIDBU.ToString("x") + ",";//后上武将唯一ID
			formatString += lHeroiIDFD.ToString("x") + ",";//前下武将唯一ID
			formatString += lHeroiIDBD.ToString("x") + ",";//后下武将唯一ID
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text returns true and keeps all four IDs as they were, which is 0 on a fresh
			// object.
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
			
			// Each slot is parsed only if the one before it succeeded; a failure at BU returns
			// false with FU already updated and FD and BD untouched.
			if (!ProtocolBase.ParseLong(ref p, ref lHeroiIDFU))//前上武将唯一ID
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lHeroiIDBU))//后上武将唯一ID
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lHeroiIDFD))//前下武将唯一ID
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lHeroiIDBD))//后下武将唯一ID
				return false;

            return true;
        }
    }
}
