/*
 * Holds a request with a page number and a filter string, and converts it to and from bytes and
 * text. The packer writes the base fields, then nPage as a 32-bit int, then pFilterStr. The
 * unpacker reads them back in that order, and the text methods follow the same order with comma
 * separators.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求军团列表
    /// </summary>
    public class C2M_GetGuildList : ProtocolBase
    {
        /// <summary>
        /// 页面
        /// </summary>
        public int nPage = 0;

        /// <summary>
        /// 关键字
        /// </summary>
        public string pFilterStr = string.Empty;

        public C2M_GetGuildList()
        {
            ID = ProtocolID.C2M_GetGuildList;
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
			packer.Pack_int32(nPage);//页面
			packer.Pack_string(pFilterStr);//关键字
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
			nPage = Unpacker.Get_int32();//页面
			pFilterStr = Unpacker.Get_string();//关键字
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// An empty base string still becomes "{},", so the text always opens with a brace
			// group that DefaultParse can strip.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// Written in hexadecimal: nPage 26 becomes "1a,", and a negative page such as -1
			// becomes "ffffffff,".
			formatString += nPage.ToString("x") + ",";//页面
			formatString += pFilterStr + ",";//关键字
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves nPage and pFilterStr at their current
			// values.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// After the base class consumes its part, everything up to and including the first
				// "}," is dropped, so parsing continues at nPage.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseInt(ref p, ref nPage))//页面
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pFilterStr))//关键字
				return false;

            return true;
        }
    }
}
