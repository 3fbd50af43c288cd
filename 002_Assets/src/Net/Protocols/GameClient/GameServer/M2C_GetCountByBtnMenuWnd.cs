/*
 * Returns two counters for the menu buttons, new mail and guild applications, as 32-bit integers
 * after the base members. The pair is written and read in that order in binary, and formatted and
 * parsed in the same order as text. Swapping them on one side would swap the values on the other.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 菜单计数
    /// </summary>
    public class M2C_GetCountByBtnMenuWnd : ProtocolBase
    {
        /// <summary>
        /// 新邮件数
        /// </summary>
        public int nNewMailCount = 0;

        /// <summary>
        /// 公会申请数
        /// </summary>
        public int nGuildApplyCount = 0;

        public M2C_GetCountByBtnMenuWnd()
        {
            ID = ProtocolID.M2C_GetCountByBtnMenuWnd;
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
			// Each count takes a 32-bit slot, and the reading side uses Get_int32 in the same
			// order.
			packer.Pack_int32(nNewMailCount);//新邮件数
			packer.Pack_int32(nGuildApplyCount);//公会申请数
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
            // Holds the reader's position after the last counter, for callers that continue
            // reading past this message.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nNewMailCount = Unpacker.Get_int32();//新邮件数
			nGuildApplyCount = Unpacker.Get_int32();//公会申请数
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
			// The counts are formatted in hex: 26 new mails show as "1a", and a negative count
			// such as -1 shows as "ffffffff".
			formatString += nNewMailCount.ToString("x") + ",";//新邮件数
			formatString += nGuildApplyCount.ToString("x") + ",";//公会申请数
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text succeeds at once, so both counts keep their previous values.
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
			
			// nGuildApplyCount is parsed only if this step succeeds.
			if (!ProtocolBase.ParseInt(ref p, ref nNewMailCount))//新邮件数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nGuildApplyCount))//公会申请数
				return false;
			
            return true;
        }
    }
}
