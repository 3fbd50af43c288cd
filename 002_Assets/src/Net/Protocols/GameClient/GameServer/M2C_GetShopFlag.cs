/*
 * Wraps a single shop-flag record sent by the server. After the base fields, PackMembers and
 * UnpackMembers carry only DbShopFlag, nested with a false flag on both sides. DefaultPack and
 * DefaultUnpack add the optional leading protocol ID. DefaultToString and DefaultParse use the
 * same comma-separated, brace-wrapped text form as the other replies.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 商店标志
    /// </summary>
    public class M2C_GetShopFlag : ProtocolBase
    {
        /// <summary>
        /// 商店标志
        /// </summary>
        public DB_SHOP_FLAG DbShopFlag = new DB_SHOP_FLAG();

        public M2C_GetShopFlag()
        {
            // Sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_GetShopFlag;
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
			// This false must match the false passed to GetProtocolBase in UnpackMembers.
			packer.PackProtocolBase(DbShopFlag, false);//商店标志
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
            // Records where reading stopped, just past the nested shop flag.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			DbShopFlag = Unpacker.GetProtocolBase<DB_SHOP_FLAG>(false);//商店标志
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
			// The braces around the nested text match the ParseProtocol step in DefaultParse.
			formatString += "{" + DbShopFlag.ToString() + "}" + ",";//商店标志
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and leaves DbShopFlag unchanged.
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
			
			// DbShopFlag is assigned through out, so after a failed parse it holds whatever
			// ParseProtocol left in it.
			if (!ProtocolBase.ParseProtocol<DB_SHOP_FLAG>(ref p, out DbShopFlag))//商店标志
				return false;
			
            return true;
        }
    }
}
