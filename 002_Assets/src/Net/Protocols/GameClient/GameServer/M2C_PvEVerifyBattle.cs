/*
 * Carries the server's verdict on an expedition battle: whether it was won, and the hero records
 * it updated. Both fields pass, in a fixed order, through the binary packer and unpacker and
 * through the comma-separated text form that DefaultToString and DefaultParse share. DefaultPack
 * and DefaultUnpack add an optional leading protocol ID, and both ends must agree on whether it is
 * present.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 远征战斗验证返回
    /// </summary>
    public class M2C_PvEVerifyBattle : ProtocolBase
    {
        /// <summary>
        /// 是否胜利
        /// </summary>
        public bool bWin = false;

        /// <summary>
        /// 更新的武将
        /// </summary>
        public DB_HERO_DATA[] cHeroDatas = new DB_HERO_DATA[0];

        public M2C_PvEVerifyBattle()
        {
            ID = ProtocolID.M2C_PvEVerifyBattle;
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
			// The win flag is packed before the hero array, and UnpackMembers reads them in that
			// same order.
			packer.Pack_boolean(bWin);//是否胜利
			// The cast reuses the same array as ProtocolBase[], so no copy is made.
			packer.PackArray((ProtocolBase[])cHeroDatas);//更新的武将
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
            // Saves the reader position after the hero array, the end of this message's data.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			bWin = Unpacker.Get_boolean();//是否胜利
			cHeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//更新的武将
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
			// The flag is written as "1," or "0,", unlike the hex used for numeric fields.
			formatString += bWin == true ? "1," : "0,";//是否胜利
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])cHeroDatas) + ",";//更新的武将
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading '{' means a base block is present; it is parsed by the base and then
			// skipped past its "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Reads the "1" or "0" form that DefaultToString writes. A false return stops before
			// the hero array is touched.
			if (!ProtocolBase.ParseBool(ref p, ref bWin))//是否胜利
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out cHeroDatas))//更新的武将
				return false;
			
            return true;
        }
    }
}
