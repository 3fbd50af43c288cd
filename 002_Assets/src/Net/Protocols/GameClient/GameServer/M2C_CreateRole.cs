/*
 * Carries the server's reply to a role creation request: a result byte followed by two nested
 * messages, the player data and the main window data. DefaultPack and DefaultUnpack wrap
 * PackMembers and UnpackMembers. Those two write and read the base class fields first and then
 * these three members in one fixed order. DefaultToString and DefaultParse do the same for a
 * comma-separated text form. Adding, removing or reordering a member means changing all four
 * member methods together, or the two sides fall out of step.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 建立角色返回
    /// </summary>
    public class M2C_CreateRole : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 玩家数据
        /// </summary>
        public M2C_SelfData SelfData = new M2C_SelfData();

        /// <summary>
        /// 主界面数据
        /// </summary>
        public M2C_LoadMainWndData UpdateData = new M2C_LoadMainWndData();

        public M2C_CreateRole()
        {
            // Set here so that DefaultPack with packID true writes this message's identifier ahead
            // of the members.
            ID = ProtocolID.M2C_CreateRole;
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
			packer.Pack_byte(cResult);//结果
			packer.PackProtocolBase(SelfData, false);//玩家数据
			packer.PackProtocolBase(UpdateData, false);//主界面数据
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				// The ID is read only when the sender packed it too; a mismatched flag shifts
				// every later member read.
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Records the unpacker's position after the last member, UpdateData, has been read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//结果
			// Reads the nested message with false, matching the false passed to PackProtocolBase
			// when packing.
			SelfData = Unpacker.GetProtocolBase<M2C_SelfData>(false);//玩家数据
			UpdateData = Unpacker.GetProtocolBase<M2C_LoadMainWndData>(false);//主界面数据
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
			formatString += cResult.ToString("x") + ",";//结果
			formatString += "{" + SelfData.ToString() + "}" + ",";//玩家数据
			formatString += "{" + UpdateData.ToString() + "}" + ",";//主界面数据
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
			
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_SelfData>(ref p, out SelfData))//玩家数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_LoadMainWndData>(ref p, out UpdateData))//主界面数据
				return false;
			
            return true;
        }
    }
}
