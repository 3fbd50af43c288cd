/*
 * Carries the daily-gift state: a one-byte claim count and a 64-bit time value, after the base
 * members. Both are written to and read from a binary buffer in that order, and formatted to and
 * parsed from text in that order as well.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 每日礼物返回
    /// </summary>
    public class M2C_GetDailyGift : ProtocolBase
    {
        /// <summary>
        /// 每日礼物领取次数
        /// </summary>
        public byte cDailyGiftCount = 0;

        /// <summary>
        /// 每日礼物时间
        /// </summary>
        public long lDailyGiftTime = 0;

        public M2C_GetDailyGift()
        {
            ID = ProtocolID.M2C_GetDailyGift;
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
			// The count is a single byte, so it can only hold 0 to 255.
			packer.Pack_byte(cDailyGiftCount);//每日礼物领取次数
			// The time is packed as 64 bits; reading it with a narrower getter would misalign
			// everything after it.
			packer.Pack_int64(lDailyGiftTime);//每日礼物时间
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
            // Stores where reading stopped, just after the time value.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cDailyGiftCount = Unpacker.Get_byte();//每日礼物领取次数
			lDailyGiftTime = Unpacker.Get_int64();//每日礼物时间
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
			formatString += cDailyGiftCount.ToString("x") + ",";//每日礼物领取次数
			// A time of 1000 becomes "3e8" in this hexadecimal text form.
			formatString += lDailyGiftTime.ToString("x") + ",";//每日礼物时间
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
			
				// Returning false here stops the parse before either gift field is touched.
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cDailyGiftCount))//每日礼物领取次数
				return false;
			
			// Parsed with ParseLong to match the field's 64-bit width.
			if (!ProtocolBase.ParseLong(ref p, ref lDailyGiftTime))//每日礼物时间
				return false;
			
            return true;
        }
    }
}
