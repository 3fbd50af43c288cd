/*
 * Carries a mail-sending request with recipient name, title, content and recipient role ID, and
 * converts it between a binary buffer and text. PackMembers, UnpackMembers, DefaultToString and
 * DefaultParse all handle the four fields in the same order, pRName, pTitle, pContent, lFAid,
 * after the base class part. Adding or reordering a field means changing all four methods
 * together.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求发送邮件
    /// </summary>
    public class C2M_SendMail : ProtocolBase
    {
        /// <summary>
        /// 收件人名字
        /// </summary>
        public string pRName = string.Empty;

        /// <summary>
        /// 标题
        /// </summary>
        public string pTitle = string.Empty;

        /// <summary>
        /// 内容
        /// </summary>
        public string pContent = string.Empty;

        /// <summary>
        /// 收件人角色ID
        /// </summary>
        public Int64 lFAid = 0;

        public C2M_SendMail()
        {
            ID = ProtocolID.C2M_SendMail;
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
			// Three strings are written, then one 64-bit value. UnpackMembers reads exactly this
			// sequence, so swapping two fields here alone would assign one field's bytes to
			// another.
			packer.Pack_string(pRName);//收件人名字
			packer.Pack_string(pTitle);//标题
			packer.Pack_string(pContent);//内容
			packer.Pack_int64(lFAid);//收件人角色ID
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
			pRName = Unpacker.Get_string();//收件人名字
			pTitle = Unpacker.Get_string();//标题
			pContent = Unpacker.Get_string();//内容
			lFAid = Unpacker.Get_int64();//收件人角色ID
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
			formatString += pRName + ",";//收件人名字
			formatString += pTitle + ",";//标题
			formatString += pContent + ",";//内容
			// For recipient "A", title "T", content "C", ID 26 and an empty base string, the text
			// is "{},A,T,C,1a,".
			formatString += lFAid.ToString("x") + ",";//收件人角色ID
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
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are parsed one after another from the same string p, passed by reference to
			// each call. The first failure returns false, and the fields after it are not parsed.
			if (!ProtocolBase.ParseString(ref p, ref pRName))//收件人名字
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pTitle))//标题
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pContent))//内容
				return false;
			
			// Reached only if all three strings parsed successfully.
			if (!ProtocolBase.ParseLong(ref p, ref lFAid))//收件人角色ID
				return false;

            return true;
        }
    }
}
