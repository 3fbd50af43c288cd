/*
 * Carries a guild-join request with a page number, a guild ID and a filter string, and moves it
 * between object, binary and text forms. The nested RESULT_TYPE enum lists outcome codes from 0 to
 * 5; none of the message's fields is typed with it. Pack, unpack, text output and parsing all
 * handle nPage, lGid and pFilterStr in that order after the base members.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求入会申请
    /// </summary>
    public class C2M_GuildAsk : ProtocolBase
    {
        /// <summary>
        /// 请求执行结果类型
        /// </summary>
        public enum RESULT_TYPE : byte
        {
            /// <summary>
            /// Values run contiguously from 0 to 5, with 0 the only success code.
            /// </summary>
            SUCCESS = 0,                        //执行成功
            F_LOAD_NOT_FINISHED = 1,            //数据未初始化完成
            F_NO_GUILD = 2,                     //所指定的军团不存在
            F_ALREADY_IN_ONE_GUILD = 3,         //已经在一个军团里，不能再加入另一个军团
            F_MEMBER_NUM_REACHED_LIMIT = 4,     //军团的成员数已经满了
            F_NO_PLAYER = 5,                    //角色或玩家不存在
        }

        /// <summary>
        /// 页面
        /// </summary>
        public int nPage;

        /// <summary>
        /// 军团ID
        /// </summary>
        public Int64 lGid;

        /// <summary>
        /// 关键字
        /// 默认“NONE”，表示查询失败
        /// </summary>
        public string pFilterStr = string.Empty;

        public C2M_GuildAsk()
        {
            // The ID set here is what DefaultPack writes when packID is true.
            ID = ProtocolID.C2M_GuildAsk;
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
			packer.Pack_int64(lGid);//军团ID
			// The string is packed last, after the int32 and int64, and UnpackMembers reads it
			// last in the same way.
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
            // Keeps the unpacker's Index after pFilterStr, the last field read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nPage = Unpacker.Get_int32();//页面
			lGid = Unpacker.Get_int64();//军团ID
			pFilterStr = Unpacker.Get_string();//关键字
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
			formatString += nPage.ToString("x") + ",";//页面
			// lGid is written in hex: a guild ID of 4096 appears as "1000,".
			formatString += lGid.ToString("x") + ",";//军团ID
			// pFilterStr is copied into the text as-is, without hex conversion or quoting,
			// followed by a comma; an empty filter yields just ",".
			formatString += pFilterStr + ",";//关键字
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace opens the base section, which is parsed and then skipped through the
			// first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseInt(ref p, ref nPage))//页面
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lGid))//军团ID
				return false;
			
			// pFilterStr is parsed last, after nPage and lGid have already been updated; any
			// failure returns false with those earlier values kept.
			if (!ProtocolBase.ParseString(ref p, ref pFilterStr))//关键字
				return false;

            return true;
        }
    }
}
