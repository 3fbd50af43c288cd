/*
 * Carries the header of one mail without its body or attachments: identifier, type, sender, title,
 * send time and a read flag. It converts the header to and from a binary buffer and a
 * comma-separated text line. The binary and text paths use the same field sequence, each placed
 * after the base class's members.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 邮件标题
    /// </summary>
    public class DB_MAIL_TITLE : ProtocolBase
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
        /// 发送时间
        /// </summary>
        public long lCTime = 0;

        /// <summary>
        /// 是否已读
        /// </summary>
        public bool bIsRead = false;

        public DB_MAIL_TITLE()
        {
            // Setting ID in the constructor lets DefaultPack write the correct type when packID is
            // true, with no further setup.
            ID = ProtocolID.DB_MAIL_TITLE;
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
			packer.Pack_int64(lID);//邮件编号
			packer.Pack_byte(cType);//邮件类型
			packer.Pack_string(pSName);//发件人
			packer.Pack_string(pTitle);//标题
			// This sequence matches the opening fields of DB_MAIL. The body text is absent here,
			// and a read flag takes the place of the attachment fields, so the two binary layouts
			// are not interchangeable.
			packer.Pack_int64(lCTime);//发送时间
			packer.Pack_boolean(bIsRead);//是否已读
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
			// UnpackMembers runs on the same unpacker after the optional ID, so the base fields
			// are read from wherever the ID ended.
			UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lID = Unpacker.Get_int64();//邮件编号
			cType = Unpacker.Get_byte();//邮件类型
			pSName = Unpacker.Get_string();//发件人
			pTitle = Unpacker.Get_string();//标题
			lCTime = Unpacker.Get_int64();//发送时间
			bIsRead = Unpacker.Get_boolean();//是否已读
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
			formatString += cType.ToString("x") + ",";//邮件类型
			formatString += pSName + ",";//发件人
			formatString += pTitle + ",";//标题
			formatString += lCTime.ToString("x") + ",";//发送时间
			// The flag is written as "1," or "0," rather than through ToString, so the text does
			// not depend on how bool values format.
			formatString += bIsRead == true ? "1," : "0,";//是否已读
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves every field at its current value.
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
			
			// Field parsing starts here whether or not a base section was present.
			if (!ProtocolBase.ParseLong(ref p, ref lID))//邮件编号
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cType))//邮件类型
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pSName))//发件人
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pTitle))//标题
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lCTime))//发送时间
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bIsRead))//是否已读
				return false;
			
            return true;
        }
    }
}
