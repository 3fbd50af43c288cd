/*
 * Carries a request to post a guild message holding one string and converts it between a binary
 * buffer and text. Each direction handles the base class fields before pMsg. DefaultParse consumes
 * the "{base}," prefix that DefaultToString writes, then reads the message back.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求发送军团留言
    /// </summary>
    public class C2M_SendGuildMsg : ProtocolBase
    {
        /// <summary>
        /// 留言
        /// </summary>
        public string pMsg = string.Empty;

        public C2M_SendGuildMsg()
        {
            ID = ProtocolID.C2M_SendGuildMsg;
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
			// Must stay in step with the read in UnpackMembers; both handle the base fields first
			// and then this string.
			packer.Pack_string(pMsg);//留言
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
			pMsg = Unpacker.Get_string();//留言
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// An empty base string still yields "{},", so the text always opens with a brace and
			// DefaultParse takes its brace branch.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			formatString += pMsg + ",";//留言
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
			
			// A false result from ParseString stops parsing and is passed straight back to the
			// caller.
			if (!ProtocolBase.ParseString(ref p, ref pMsg))//留言
				return false;

            return true;
        }
    }
}
