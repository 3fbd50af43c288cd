/*
 * Carries a 64-bit hero ID and a currency byte, and converts them to and from a byte buffer and a
 * comma-separated text line. Every method handles the base class fields first, then
 * lExplodeHeroUID, then cCurrecyType.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求分解武将
    /// </summary>
    public class C2M_Explode : ProtocolBase
    {
        /// <summary>
        /// 被分解武将唯一ID
        /// </summary>
        public Int64 lExplodeHeroUID = 0;

        /// <summary>
        /// 货币类型
        /// </summary>
        public byte cCurrecyType = 0;

        public C2M_Explode()
        {
            ID = ProtocolID.C2M_Explode;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// packID must agree with the unpackID used to read the buffer; otherwise the first
			// four bytes are taken as the wrong data.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The 8-byte ID precedes the single currency byte, and UnpackMembers reads them in the
			// same order.
			packer.Pack_int64(lExplodeHeroUID);//被分解武将唯一ID
			packer.Pack_byte(cCurrecyType);//货币类型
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
			lExplodeHeroUID = Unpacker.Get_int64();//被分解武将唯一ID
			cCurrecyType = Unpacker.Get_byte();//货币类型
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
			// With an empty base, hero ID 1000 and currency 2 give "{},3e8,2,".
			formatString += lExplodeHeroUID.ToString("x") + ",";//被分解武将唯一ID
			formatString += cCurrecyType.ToString("x") + ",";//货币类型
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
			
				// If the base parser rejects its part, the method returns false before any of this
				// class's fields are touched.
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// A false return on the hero ID leaves cCurrecyType as it was before the call.
			if (!ProtocolBase.ParseLong(ref p, ref lExplodeHeroUID))//被分解武将唯一ID
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cCurrecyType))//货币类型
				return false;

            return true;
        }
    }
}
