/*
 * Returns one page of a guild list: the guild entries on the page, a separate GuildInfo for the
 * player's own guild, the filter keyword, the current page and the total page count. These five
 * fields follow the base members in the same order in binary packing, binary unpacking, text
 * formatting and text parsing. The keyword string is passed through unchanged in both forms.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 公会列表
    /// </summary>
    public class M2C_GetGuildList : ProtocolBase
    {
        /// <summary>
        /// 公会列表
        /// </summary>
        public GuildInfo[] guildInfo = new GuildInfo[0];

        /// <summary>
        /// 自己的公会
        /// </summary>
        public GuildInfo myGuildInfo = new GuildInfo();

        /// <summary>
        /// 关键字
        /// </summary>
        public string pFilterStr = string.Empty;

        /// <summary>
        /// 页
        /// </summary>
        public int nPage = 0;

        /// <summary>
        /// 总页数
        /// </summary>
        public int nMaxPages = 0;

        public M2C_GetGuildList()
        {
            ID = ProtocolID.M2C_GetGuildList;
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
			// The list goes first, so UnpackMembers must read the array before the single
			// GuildInfo.
			packer.PackArray((ProtocolBase[])guildInfo);//公会列表
			packer.PackProtocolBase(myGuildInfo, false);//自己的公会
			packer.Pack_string(pFilterStr);//关键字
			packer.Pack_int32(nPage);//页
			// The page and page count are 32-bit integers, packed back to back.
			packer.Pack_int32(nMaxPages);//总页数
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
            // Marks the end of this message within UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			guildInfo = Unpacker.GetArray_ProtocolBase<GuildInfo>();//公会列表
			myGuildInfo = Unpacker.GetProtocolBase<GuildInfo>(false);//自己的公会
			pFilterStr = Unpacker.Get_string();//关键字
			nPage = Unpacker.Get_int32();//页
			nMaxPages = Unpacker.Get_int32();//总页数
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
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])guildInfo) + ",";//公会列表
			formatString += "{" + myGuildInfo.ToString() + "}" + ",";//自己的公会
			// The keyword is appended raw, without braces or escaping.
			formatString += pFilterStr + ",";//关键字
			formatString += nPage.ToString("x") + ",";//页
			// With nPage 2 and nMaxPages 15, the tail reads "2,f,".
			formatString += nMaxPages.ToString("x") + ",";//总页数
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success, with no field changed.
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
			
			if (!ProtocolBase.ParseArray<GuildInfo>(ref p, out guildInfo))//公会列表
				return false;
			
			// The result is assigned through the out parameter, replacing the default instance
			// made at construction.
			if (!ProtocolBase.ParseProtocol<GuildInfo>(ref p, out myGuildInfo))//自己的公会
				return false;
			
			// Whatever ParseString reads becomes the keyword, and the pages are parsed only if it
			// succeeds.
			if (!ProtocolBase.ParseString(ref p, ref pFilterStr))//关键字
				return false;
			
			// Both page values use ParseInt, to match their int fields.
			if (!ProtocolBase.ParseInt(ref p, ref nPage))//页
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nMaxPages))//总页数
				return false;
			
            return true;
        }
    }
}
