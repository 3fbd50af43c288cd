/*
 * Reply to a PvP shop purchase, carrying a byte result and the player's own PvP battle data. The
 * byte is packed as-is and the battle data is nested through PackProtocolBase and GetProtocolBase
 * with false. Text output and parsing follow the same order: result, then the brace-wrapped battle
 * data.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 购买PvP商品返回
    /// </summary>
    public class M2C_BuyPvPArticle : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte result = 0;

        /// <summary>
        /// 自己的PvP数据
        /// </summary>
        public PVP_BATTLE_DATA playerPvPData = new PVP_BATTLE_DATA();

        /// <summary>
        /// Sets the ID that DefaultPack writes when packID is true.
        /// </summary>
        public M2C_BuyPvPArticle()
        {
            ID = ProtocolID.M2C_BuyPvPArticle;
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
			// result is sent as a raw byte; this class defines no meaning for its values.
			packer.Pack_byte(result);//结果
			packer.PackProtocolBase(playerPvPData, false);//自己的PvP数据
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
            // Stores the unpacker's Index once the nested battle data has been read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			result = Unpacker.Get_byte();//结果
			// The field is replaced by the object GetProtocolBase returns; its false matches the
			// false used in PackMembers.
			playerPvPData = Unpacker.GetProtocolBase<PVP_BATTLE_DATA>(false);//自己的PvP数据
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
			// Printed in lowercase hex, so a result of 10 appears as "a,".
			formatString += result.ToString("x") + ",";//结果
			formatString += "{" + playerPvPData.ToString() + "}" + ",";//自己的PvP数据
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input is accepted and leaves both fields unchanged.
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
			
			if (!ProtocolBase.ParseByte(ref p, ref result))//结果
				return false;
			
			// playerPvPData is an out argument and is reassigned even on failure.
			if (!ProtocolBase.ParseProtocol<PVP_BATTLE_DATA>(ref p, out playerPvPData))//自己的PvP数据
				return false;
			
            return true;
        }
    }
}
