/*
 * Holds the request to verify a PvE battle, a win flag plus an array of TeamCmdVerify records, and
 * converts it to and from bytes and text. The flag is handled before the array everywhere. The
 * array goes through the ProtocolBase array helpers, which treat each record as a nested protocol
 * object.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求验证PvE战斗
    /// </summary>
    public class C2M_PvEVerifyBattle : ProtocolBase
    {
        /// <summary>
        /// 是否胜利
        /// </summary>
        public bool bWin = false;

        /// <summary>
        /// 验证用战斗指令
        /// </summary>
        public TeamCmdVerify[] VerifyTeamCmds = null;

        public C2M_PvEVerifyBattle()
        {
            ID = ProtocolID.C2M_PvEVerifyBattle;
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
			packer.Pack_boolean(bWin);//是否胜利
			// Casting to ProtocolBase[] picks the array overload for protocol objects; with a
			// reference-type array the cast reuses the same array rather than copying it.
			packer.PackArray((ProtocolBase[])VerifyTeamCmds);//验证用战斗指令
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
			bWin = Unpacker.Get_boolean();//是否胜利
			// The generic reader builds a TeamCmdVerify array that replaces the previous
			// VerifyTeamCmds.
			VerifyTeamCmds = Unpacker.GetArray_ProtocolBase<TeamCmdVerify>();//验证用战斗指令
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
			// True prints as "1" and false as "0", so a win reads "1," followed by the array text.
			formatString += (bWin == true ? "1" : "0") + ",";//是否胜利
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])VerifyTeamCmds) + ",";//验证用战斗指令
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
			
			if (!ProtocolBase.ParseBool(ref p, ref bWin))//是否胜利
				return false;
			
			// ParseArray<TeamCmdVerify> assigns VerifyTeamCmds through out, so it is overwritten
			// whenever this line runs, even on a false result.
			if (!ProtocolBase.ParseArray<TeamCmdVerify>(ref p, out VerifyTeamCmds))//验证用战斗指令
				return false;

            return true;
        }
    }
}
