/*
 * Carries one server activity setting: an area, a type number, a start and end time and a
 * multiplier, converted to and from bytes and comma-separated hex text. The double multiplier is
 * stored in both forms as its raw 64-bit pattern, so it survives both exactly and the four
 * conversion methods can treat it as a long.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 服务器活动设定
    /// </summary>
    public class ServerSet : ProtocolBase
    {
        /// <summary>
        /// 副本活动类型
        /// </summary>
        public enum ACTIVITY_TYPE
        {
            AT_ITEM = 1,
            AT_GOLD = 2,
            AT_EXP = 3,
            AT_ATTACHPOINTS = 4,
        }

        /// <summary>
        /// 设定类型
        /// </summary>
        public enum TYPE
        {
            AP_COST_SET = 4,
        }

        /// <summary>
        /// 区域编号
        /// </summary>
        public uint uArea = 0;

        /// <summary>
        /// 活动类型
        /// </summary>
        public uint uType = 0;

        /// <summary>
        /// 开始时间
        /// </summary>
        public long lST = 0;

        /// <summary>
        /// 结束时间
        /// </summary>
        public long lED = 0;

        /// <summary>
        /// 倍率
        /// </summary>
        public double dValue = 0;

        public ServerSet()
        {
            ID = ProtocolID.ServerSet;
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
			// Base fields first, then this order, which UnpackMembers must repeat field for field.
			base.PackMembers(ref packer);	
			packer.Pack_uint32(uArea);//区域编号
			packer.Pack_uint32(uType);//活动类型
			packer.Pack_int64(lST);//开始时间
			packer.Pack_int64(lED);//结束时间
			// DoubleToInt64Bits keeps every bit of dValue, so UnpackMembers gets back the exact
			// value, including NaN or negative zero, with no rounding.
			packer.Pack_int64(BitConverter.DoubleToInt64Bits(dValue));//倍率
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
			uArea = Unpacker.Get_uint32();//区域编号
			uType = Unpacker.Get_uint32();//活动类型
			lST = Unpacker.Get_int64();//开始时间
			lED = Unpacker.Get_int64();//结束时间
			// Reverses the packing above; taking the long from Get_int64 alone would give the bit
			// pattern, not the multiplier.
			dValue = BitConverter.Int64BitsToDouble(Unpacker.Get_int64());//倍率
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
			formatString += uArea.ToString("x") + ",";//区域编号
			formatString += uType.ToString("x") + ",";//活动类型
			formatString += lST.ToString("x") + ",";//开始时间
			formatString += lED.ToString("x") + ",";//结束时间
			// Writes the bit pattern in hex, not the decimal value: 1.5 becomes "3ff8000000000000"
			// and 2.0 becomes "4000000000000000".
			formatString += BitConverter.DoubleToInt64Bits(dValue).ToString("x") + ",";//倍率
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text succeeds and leaves all fields unchanged.
			if (p == string.Empty)
				return true;
			// Drops the base part "{...}," written by DefaultToString before the own fields are
			// read.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseUInt(ref p, ref uArea))//区域编号
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uType))//活动类型
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lST))//开始时间
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lED))//结束时间
				return false;
			
			// The multiplier token is read as a hex long first and only then turned into a double,
			// so "3ff8000000000000" parses to 1.5, while decimal text such as "1.5" makes
			// ParseLong fail.
			long _dValue = 0;
			if (!ProtocolBase.ParseLong(ref p, ref _dValue))//倍率
				return false;
			dValue = BitConverter.Int64BitsToDouble(_dValue);
			
            return true;
        }
    }
}
