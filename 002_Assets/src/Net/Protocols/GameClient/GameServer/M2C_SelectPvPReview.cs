/*
 * Carries the server's reply to a request for a PvP battle review: a success flag and the review
 * data. The flag and the nested data pass through the binary packer and unpacker in a fixed order.
 * They also go through a comma-separated text form built by DefaultToString and read by
 * DefaultParse. An optional leading protocol ID is controlled by packID and unpackID, which must
 * match across the two ends.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// PvP战斗回顾返回
    /// </summary>
    public class M2C_SelectPvPReview : ProtocolBase
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool result = false;

        /// <summary>
        /// 战斗回顾
        /// </summary>
        public PVP_REVIEW_DATA cPvPReviewData = new PVP_REVIEW_DATA();

        public M2C_SelectPvPReview()
        {
            ID = ProtocolID.M2C_SelectPvPReview;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// If packID is true, the ID is written first as a u32, so the reader must then use
			// unpackID true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The flag precedes the review data, the same order UnpackMembers uses.
			packer.Pack_boolean(result);//是否成功
			// The false flag here is also passed to GetProtocolBase on the reading side, so both
			// ends treat the review data alike.
			packer.PackProtocolBase(cPvPReviewData, false);//战斗回顾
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
            // Stores the reader position after the review data.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			result = Unpacker.Get_boolean();//是否成功
			// Replaces cPvPReviewData with a new object read from the data.
			cPvPReviewData = Unpacker.GetProtocolBase<PVP_REVIEW_DATA>(false);//战斗回顾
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
			// The flag is written as "1," or "0," instead of hex.
			formatString += result == true ? "1," : "0,";//是否成功
			// Braces mark where the review data's own comma-separated text begins and ends.
			formatString += "{" + cPvPReviewData.ToString() + "}" + ",";//战斗回顾
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading '{' means a base block is present. It is parsed, then skipped up to and
			// including the first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseBool(ref p, ref result))//是否成功
				return false;
			
			// The review data is parsed last. A failure returns false after result has already
			// been set.
			if (!ProtocolBase.ParseProtocol<PVP_REVIEW_DATA>(ref p, out cPvPReviewData))//战斗回顾
				return false;
			
            return true;
        }
    }
}
