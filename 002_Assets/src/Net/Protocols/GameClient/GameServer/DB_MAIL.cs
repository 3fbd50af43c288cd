/*
 * Represents one mail message: its header, body text and attachment amounts. It serialises the
 * message to a binary buffer or a comma-separated text line and back. PackMembers and
 * UnpackMembers walk the fields in one fixed sequence after the base class's members. DefaultPack
 * and DefaultUnpack only add the optional leading type ID and keep the buffer or the final read
 * position. DefaultToString and DefaultParse follow the same field sequence, with numbers in
 * lowercase hex, strings as raw text and the flag as 1 or 0.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 邮件内容
    /// </summary>
    public class DB_MAIL : ProtocolBase
    {
        /// <summary>
        /// 邮件编号
        /// </summary>
        public long lID = 0;

        /// <summary>
        /// 邮件类型
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 发件人
        /// </summary>
        public string pSName = string.Empty;

        /// <summary>
        /// 标题
        /// </summary>
        public string pTitle = string.Empty;

        /// <summary>
        /// 内容
        /// </summary>
        public string pContent = string.Empty;

        /// <summary>
        /// 发送时间
        /// </summary>
        public long lCTime = 0;

        /// <summary>
        /// 附件武将
        /// </summary>
        public int iHeroID = 0;

        /// <summary>
        /// 附件道具
        /// </summary>
        public int iItemID = 0;

        /// <summary>
        /// 附件金钱
        /// </summary>
        public int iMoney = 0;

        /// <summary>
        /// 附件免费点数
        /// </summary>
        public int iFreepoints = 0;

        /// <summary>
        /// 附件PvP点数
        /// </summary>
        public int iPvPPoint = 0;

        /// <summary>
        /// 附件远征点数
        /// </summary>
        public int iPvEPoint = 0;

        /// <summary>
        /// 附件是否已领取
        /// </summary>
        public bool bIsGet = false;

        public DB_MAIL()
        {
            ID = ProtocolID.DB_MAIL;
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
			
            // Data is replaced on every call, because a new packer is created each time.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_int64(lID);//邮件编号
			packer.Pack_byte(cType);//邮件类型
			packer.Pack_string(pSName);//发件人
			packer.Pack_string(pTitle);//标题
			// The three strings sit between fixed-width fields, so the reader reaches lCTime and
			// the attachment amounts only after consuming each string in turn. Adding a field
			// means editing PackMembers, UnpackMembers, DefaultToString and DefaultParse at the
			// same position.
			packer.Pack_string(pContent);//内容
			packer.Pack_int64(lCTime);//发送时间
			packer.Pack_int32(iHeroID);//附件武将
			packer.Pack_int32(iItemID);//附件道具
			packer.Pack_int32(iMoney);//附件金钱
			packer.Pack_int32(iFreepoints);//附件免费点数
			packer.Pack_int32(iPvPPoint);//附件PvP点数
			packer.Pack_int32(iPvEPoint);//附件远征点数
			packer.Pack_boolean(bIsGet);//附件是否已领取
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
			// The reads mirror PackMembers one for one. The order is a 64-bit value, a byte for
			// the type, three strings, a second 64-bit value, six 32-bit values, and then the
			// boolean.
			lID = Unpacker.Get_int64();//邮件编号
			cType = Unpacker.Get_byte();//邮件类型
			pSName = Unpacker.Get_string();//发件人
			pTitle = Unpacker.Get_string();//标题
			pContent = Unpacker.Get_string();//内容
			lCTime = Unpacker.Get_int64();//发送时间
			iHeroID = Unpacker.Get_int32();//附件武将
			iItemID = Unpacker.Get_int32();//附件道具
			iMoney = Unpacker.Get_int32();//附件金钱
			iFreepoints = Unpacker.Get_int32();//附件免费点数
			iPvPPoint = Unpacker.Get_int32();//附件PvP点数
			iPvEPoint = Unpacker.Get_int32();//附件远征点数
			bIsGet = Unpacker.Get_boolean();//附件是否已领取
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
			formatString += lID.ToString("x") + ",";//邮件编号
			// cType prints without padding, so 10 gives "a" and 0 gives "0".
			formatString += cType.ToString("x") + ",";//邮件类型
			formatString += pSName + ",";//发件人
			formatString += pTitle + ",";//标题
			formatString += pContent + ",";//内容
			formatString += lCTime.ToString("x") + ",";//发送时间
			formatString += iHeroID.ToString("x") + ",";//附件武将
			formatString += iItemID.ToString("x") + ",";//附件道具
			formatString += iMoney.ToString("x") + ",";//附件金钱
			formatString += iFreepoints.ToString("x") + ",";//附件免费点数
			formatString += iPvPPoint.ToString("x") + ",";//附件PvP点数
			formatString += iPvEPoint.ToString("x") + ",";//附件远征点数
			// Example: take lID 16, cType 1, sender "GM", title "Hi", body "x", time 0, every
			// attachment 0, flag true and an empty base. The result is
			// "{},10,1,GM,Hi,x,0,0,0,0,0,0,0,1,".
			formatString += bIsGet == true ? "1," : "0,";//附件是否已领取
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// Only when the text starts with a brace is the base section parsed and skipped.
			// Otherwise the first token is read straight into lID.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				// If no "}," remains, p is left where the base parser stopped, and field parsing
				// starts from there.
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseLong(ref p, ref lID))//邮件编号
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cType))//邮件类型
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pSName))//发件人
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pTitle))//标题
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pContent))//内容
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lCTime))//发送时间
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iHeroID))//附件武将
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iItemID))//附件道具
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iMoney))//附件金钱
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iFreepoints))//附件免费点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iPvPPoint))//附件PvP点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iPvEPoint))//附件远征点数
				return false;
			
			// The boolean is parsed last because DefaultToString writes it last. The parse order
			// must track the output order exactly.
			if (!ProtocolBase.ParseBool(ref p, ref bIsGet))//附件是否已领取
				return false;
			
            return true;
        }
    }
}
