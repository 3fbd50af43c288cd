/*
 * Holds one page of mail titles from the server, along with the page number, the unread-only
 * filter flag, and the total mail count. After the base fields, the title array, page, flag and
 * total are packed, unpacked, printed and parsed in that order. nTotalCnt is sent alongside
 * DBMailList rather than derived from the array's length.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 邮件列表
    /// </summary>
    public class M2C_LoadMailList : ProtocolBase
    {
        /// <summary>
        /// 邮件标题
        /// </summary>
        public DB_MAIL_TITLE[] DBMailList = new DB_MAIL_TITLE[0];

        /// <summary>
        /// 页
        /// </summary>
        public int nPage = 0;

        /// <summary>
        /// 只列未读
        /// </summary>
        public bool bUnReadOnly = false;

        /// <summary>
        /// 邮件总数
        /// </summary>
        public int nTotalCnt = 0;

        public M2C_LoadMailList()
        {
            // Sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_LoadMailList;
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
			// The title array comes first, followed by the page, the flag and the total.
			packer.PackArray((ProtocolBase[])DBMailList);//邮件标题
			// The page and the total are both int32 with the bool between them, so moving the bool
			// on only one side would shift both integers.
			packer.Pack_int32(nPage);//页
			packer.Pack_boolean(bUnReadOnly);//只列未读
			packer.Pack_int32(nTotalCnt);//邮件总数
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
            // Records where reading stopped, just past nTotalCnt.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			DBMailList = Unpacker.GetArray_ProtocolBase<DB_MAIL_TITLE>();//邮件标题
			nPage = Unpacker.Get_int32();//页
			// Read between the two integers, matching PackMembers.
			bUnReadOnly = Unpacker.Get_boolean();//只列未读
			nTotalCnt = Unpacker.Get_int32();//邮件总数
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
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])DBMailList) + ",";//邮件标题
			formatString += nPage.ToString("x") + ",";//页
			// The flag prints as "1," or "0,".
			formatString += bUnReadOnly == true ? "1," : "0,";//只列未读
			// Written as hex, so a total of 25 becomes "19,".
			formatString += nTotalCnt.ToString("x") + ",";//邮件总数
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and leaves all four fields unchanged.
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
			
			// Fields are parsed in DefaultToString order, and the first failure returns false.
			if (!ProtocolBase.ParseArray<DB_MAIL_TITLE>(ref p, out DBMailList))//邮件标题
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nPage))//页
				return false;
			
			// ParseBool receives the "1" or "0" text written for bUnReadOnly.
			if (!ProtocolBase.ParseBool(ref p, ref bUnReadOnly))//只列未读
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nTotalCnt))//邮件总数
				return false;
			
            return true;
        }
    }
}
