/*
 * Holds a free-draw time and three 32-bit counters, and moves them between a binary buffer and a
 * text line. Packing writes an optional type ID, then the base members, then the four fields.
 * Unpacking reads them back in that same sequence and then copies the unpacker's Index into
 * UnpackedIndex. The text form lists the same fields in lowercase hex, each followed by a comma,
 * after a braced base section.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// VIP奖励数据
    /// </summary>
    public class DB_CHVIP_BOUNS_DATA : ProtocolBase
    {
        /// <summary>
        /// 免费抽卡时间
        /// </summary>
        public long lFreeGetTime = 0;

        /// <summary>
        /// 点数抽卡次数
        /// </summary>
        public int nPointDrawTimes = 0;

        /// <summary>
        /// 摇钱树额外次数
        /// </summary>
        public int nMoneyTreeTimes = 0;

        /// <summary>
        /// 复活次数
        /// </summary>
        public int nRevivalTimes = 0;

        public DB_CHVIP_BOUNS_DATA()
        {
            ID = ProtocolID.DB_CHVIP_BOUNS_DATA;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The sender's packID must agree with the receiver's unpackID. Otherwise the ID word
			// and the field data are read out of step.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_int64(lFreeGetTime);//免费抽卡时间
			packer.Pack_int32(nPointDrawTimes);//点数抽卡次数
			packer.Pack_int32(nMoneyTreeTimes);//摇钱树额外次数
			packer.Pack_int32(nRevivalTimes);//复活次数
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
			lFreeGetTime = Unpacker.Get_int64();//免费抽卡时间
			nPointDrawTimes = Unpacker.Get_int32();//点数抽卡次数
			nMoneyTreeTimes = Unpacker.Get_int32();//摇钱树额外次数
			nRevivalTimes = Unpacker.Get_int32();//复活次数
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
			formatString += lFreeGetTime.ToString("x") + ",";//免费抽卡时间
			// Negative counts are formatted as two's-complement hex, so -1 becomes "ffffffff".
			formatString += nPointDrawTimes.ToString("x") + ",";//点数抽卡次数
			formatString += nMoneyTreeTimes.ToString("x") + ",";//摇钱树额外次数
			formatString += nRevivalTimes.ToString("x") + ",";//复活次数
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace marks the base section. After the base parser runs, everything up to
			// and including the first "}," is dropped, so parsing resumes at this class's first
			// field.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseLong(ref p, ref lFreeGetTime))//免费抽卡时间
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nPointDrawTimes))//点数抽卡次数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nMoneyTreeTimes))//摇钱树额外次数
				return false;
			
			// Each step returns false at its first failure, so any fields after the failing one
			// are left as they were.
			if (!ProtocolBase.ParseInt(ref p, ref nRevivalTimes))//复活次数
				return false;
			
            return true;
        }
    }
}
