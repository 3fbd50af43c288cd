/*
 * Holds one PvP battle record and converts it to and from bytes and comma-separated text. The four
 * conversion methods walk the same six fields in the same order, after the optional ID and the
 * inherited part, and the battle payload pBattle travels as an ordinary string in both forms.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// PvP战斗回顾
    /// </summary>
    public class PVP_REVIEW_DATA : ProtocolBase
    {
        /// <summary>
        /// 战斗时间
        /// </summary>
        public long lTime = 0;

        /// <summary>
        /// 对手名字
        /// </summary>
        public string sNameString = string.Empty;

        /// <summary>
        /// 对手主将
        /// </summary>
        public uint uMainHeroID = 0;

        /// <summary>
        /// 胜负
        /// </summary>
        public bool bResult = false;

        /// <summary>
        /// 排名变化
        /// </summary>
        public int iRankingInt = 0;

        /// <summary>
        /// 战斗数据(PVP_CREATE_BATTLE)
        /// </summary>
        public string pBattle = string.Empty;

        public PVP_REVIEW_DATA()
        {
            ID = ProtocolID.PVP_REVIEW_DATA;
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
			packer.Pack_int64(lTime);//战斗时间
			packer.Pack_string(sNameString);//对手名字
			packer.Pack_uint32(uMainHeroID);//对手主将
			packer.Pack_boolean(bResult);//胜负
			packer.Pack_int32(iRankingInt);//排名变化
			packer.Pack_string(pBattle);//战斗数据(PVP_CREATE_BATTLE)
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
            // Records where the reader stopped, which counts the ID only when it was read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Reads in PackMembers order; reading the fields in any other order would mix up their
			// values.
			lTime = Unpacker.Get_int64();//战斗时间
			sNameString = Unpacker.Get_string();//对手名字
			uMainHeroID = Unpacker.Get_uint32();//对手主将
			bResult = Unpacker.Get_boolean();//胜负
			iRankingInt = Unpacker.Get_int32();//排名变化
			pBattle = Unpacker.Get_string();//战斗数据(PVP_CREATE_BATTLE)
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
			formatString += lTime.ToString("x") + ",";//战斗时间
			formatString += sNameString + ",";//对手名字
			formatString += uMainHeroID.ToString("x") + ",";//对手主将
			// The result is written as "1" or "0" rather than hex; ParseBool reads any token other
			// than "0" or an empty one as true.
			formatString += bResult == true ? "1," : "0,";//胜负
			// A rank change of -3 prints as "fffffffd", and ParseInt turns it back into -3.
			formatString += iRankingInt.ToString("x") + ",";//排名变化
			// pBattle goes in as raw text; ParseString reads it back as the characters up to the
			// next comma.
			formatString += pBattle + ",";//战斗数据(PVP_CREATE_BATTLE)
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text is accepted without changing any field.
			if (p == string.Empty)
				return true;
			// Skips the inherited "{...}," block before the record's own fields are read.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// lTime is read as 64-bit hex, matching the ToString("x") form; a token with a non-hex
			// character makes Convert throw, and ParseLong turns that into false.
			if (!ProtocolBase.ParseLong(ref p, ref lTime))//战斗时间
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref sNameString))//对手名字
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uMainHeroID))//对手主将
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bResult))//胜负
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iRankingInt))//排名变化
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pBattle))//战斗数据(PVP_CREATE_BATTLE)
				return false;
			
            return true;
        }
    }
}
