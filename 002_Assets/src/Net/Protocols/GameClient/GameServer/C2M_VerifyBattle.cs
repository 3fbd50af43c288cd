/*
 * Battle result sent for checking: a win flag, a random seed, a map ID, an array of team commands
 * and an array of item numbers. PackMembers writes them in declared order after the base members,
 * and UnpackMembers must read them back in exactly that order. DefaultToString and DefaultParse
 * use the same order for the text form. Both arrays start as null and are handed whole to the
 * packer's, unpacker's and parser's array helpers.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求验证战斗
    /// </summary>
    public class C2M_VerifyBattle : ProtocolBase
    {
        /// <summary>
        /// 是否胜利
        /// </summary>
        public bool bWin = false;

        /// <summary>
        /// 战斗随机种子
        /// </summary>
        public int nSeed = 0;

        /// <summary>
        /// 地图ID
        /// </summary>
        public uint uMapID = 0;

        /// <summary>
        /// 验证用战斗指令
        /// </summary>
        public TeamCmdVerify[] VerifyTeamCmds = null;

        /// <summary>
        /// 验证用战利品
        /// </summary>
        public uint[] VerifyWaveItems = null;

        public C2M_VerifyBattle()
        {
            // Fixes the tag that DefaultPack writes when packID is true.
            ID = ProtocolID.C2M_VerifyBattle;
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
			packer.Pack_int32(nSeed);//战斗随机种子
			packer.Pack_uint32(uMapID);//地图ID
			// The cast lets the command array go through the packer's general ProtocolBase array
			// routine. On the read side, GetArray_ProtocolBase is given TeamCmdVerify as the
			// element type.
			packer.PackArray((ProtocolBase[])VerifyTeamCmds);//验证用战斗指令
			packer.PackArray(VerifyWaveItems);//验证用战利品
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
			// Each Get call must match the type and place of its Pack call. Swapping two would
			// shift every later field.
			bWin = Unpacker.Get_boolean();//是否胜利
			nSeed = Unpacker.Get_int32();//战斗随机种子
			uMapID = Unpacker.Get_uint32();//地图ID
			VerifyTeamCmds = Unpacker.GetArray_ProtocolBase<TeamCmdVerify>();//验证用战斗指令
			VerifyWaveItems = Unpacker.GetArray_uint32();//验证用战利品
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
			// The flag is written as "1" or "0", not as True or False.
			formatString += (bWin == true ? "1" : "0") + ",";//是否胜利
			// A negative seed prints in two's complement hex, so -1 becomes "ffffffff".
			formatString += nSeed.ToString("x") + ",";//战斗随机种子
			formatString += uMapID.ToString("x") + ",";//地图ID
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])VerifyTeamCmds) + ",";//验证用战斗指令
			formatString += ProtocolBase.ArrayToString(VerifyWaveItems) + ",";//验证用战利品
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
			
			if (!ProtocolBase.ParseInt(ref p, ref nSeed))//战斗随机种子
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uMapID))//地图ID
				return false;
			
			// Each Parse call consumes its own part of p. After the first false, the later fields
			// stay untouched and the earlier ones keep their new values.
			if (!ProtocolBase.ParseArray<TeamCmdVerify>(ref p, out VerifyTeamCmds))//验证用战斗指令
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out VerifyWaveItems))//验证用战利品
				return false;

            return true;
        }
    }
}
