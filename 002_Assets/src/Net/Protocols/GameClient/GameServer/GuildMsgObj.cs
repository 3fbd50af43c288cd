/*
 * Holds one guild message, its id, author id and name, content, time and the author's main hero,
 * and converts it to and from a binary buffer and a comma-separated text form. The main hero is a
 * nested DB_HERO_DATA that is packed, unpacked, printed and parsed through its own methods, inside
 * this message's field order. The binary and text orders must match their counterparts field by
 * field.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 公会留言
    /// </summary>
    public class GuildMsgObj : ProtocolBase
    {
        /// <summary>
        /// 留言编号
        /// </summary>
        public long msg_id = 0;

        /// <summary>
        /// 留言者ID
        /// </summary>
        public long lAid = 0;

        /// <summary>
        /// 留言者名字
        /// </summary>
        public string pName = string.Empty;

        /// <summary>
        /// 内容
        /// </summary>
        public string pContent = string.Empty;

        /// <summary>
        /// 留言时间
        /// </summary>
        public long lTime = 0;

        /// <summary>
        /// 留言者主将
        /// </summary>
        public DB_HERO_DATA mainHero = new DB_HERO_DATA();

        /// <summary>
        /// Sets the ID written by DefaultPack when packID is true.
        /// </summary>
        public GuildMsgObj()
        {
            ID = ProtocolID.GuildMsgObj;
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
			packer.Pack_int64(msg_id);//留言编号
			packer.Pack_int64(lAid);//留言者ID
			packer.Pack_string(pName);//留言者名字
			packer.Pack_string(pContent);//内容
			packer.Pack_int64(lTime);//留言时间
			// The nested hero is packed with false, which matches the false given to
			// GetProtocolBase in UnpackMembers; the two flags must agree for the hero's bytes to
			// line up.
			packer.PackProtocolBase(mainHero, false);//留言者主将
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
			msg_id = Unpacker.Get_int64();//留言编号
			lAid = Unpacker.Get_int64();//留言者ID
			pName = Unpacker.Get_string();//留言者名字
			pContent = Unpacker.Get_string();//内容
			lTime = Unpacker.Get_int64();//留言时间
			// The field is replaced by the object that GetProtocolBase returns.
			mainHero = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);//留言者主将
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
			formatString += msg_id.ToString("x") + ",";//留言编号
			formatString += lAid.ToString("x") + ",";//留言者ID
			formatString += pName + ",";//留言者名字
			formatString += pContent + ",";//内容
			formatString += lTime.ToString("x") + ",";//留言时间
			// The hero's own text is wrapped in braces so its commas stay grouped inside this
			// message's comma list.
			formatString += "{" + mainHero.ToString() + "}" + ",";//留言者主将
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// Strips the base class block: the brace goes first, then the base parses, then the
			// text through the first "}," is skipped.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseLong(ref p, ref msg_id))//留言编号
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lAid))//留言者ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pName))//留言者名字
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pContent))//内容
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lTime))//留言时间
				return false;
			
			// mainHero is an out argument, so it is reassigned by every call, even one that
			// returns false.
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out mainHero))//留言者主将
				return false;
			
            return true;
        }
    }
}
