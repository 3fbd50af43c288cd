/*
 * Holds the server's reply to a guild application. It carries a result byte, the name of the guild
 * applied to, the name whose application was withdrawn, and a refreshed guild list held as a
 * nested M2C_GetGuildList. The four fields follow the base fields in the same order for binary
 * packing, unpacking, text output and text parsing. The nested list is packed with the false flag
 * and read back with false, which keeps the two sides aligned.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 申请公会返回
    /// </summary>
    public class M2C_GuildAsk : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte aResult = 0;

        /// <summary>
        /// 申请的公会
        /// </summary>
        public string pNewGuildName = string.Empty;

        /// <summary>
        /// 取消申请的公会
        /// </summary>
        public string pOldGuildName = string.Empty;

        /// <summary>
        /// 更新的公会列表
        /// </summary>
        public M2C_GetGuildList UpdateGuildList = new M2C_GetGuildList();

        public M2C_GuildAsk()
        {
            // Sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_GuildAsk;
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
			packer.Pack_byte(aResult);//结果
			// The two names are packed one after the other, new before old; both are strings, so
			// swapping them on one side would exchange their meanings without any error.
			packer.Pack_string(pNewGuildName);//申请的公会
			packer.Pack_string(pOldGuildName);//取消申请的公会
			// This false is matched by the false passed to GetProtocolBase in UnpackMembers.
			packer.PackProtocolBase(UpdateGuildList, false);//更新的公会列表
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
            // Records where reading stopped, just past the nested guild list.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			aResult = Unpacker.Get_byte();//结果
			pNewGuildName = Unpacker.Get_string();//申请的公会
			pOldGuildName = Unpacker.Get_string();//取消申请的公会
			// Replaces the list with whatever GetProtocolBase returns.
			UpdateGuildList = Unpacker.GetProtocolBase<M2C_GetGuildList>(false);//更新的公会列表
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
			// Written as hex, so a result of 1 becomes "1,".
			formatString += aResult.ToString("x") + ",";//结果
			// The names are written as raw text, new then old.
			formatString += pNewGuildName + ",";//申请的公会
			formatString += pOldGuildName + ",";//取消申请的公会
			// The braces match the ParseProtocol step in DefaultParse.
			formatString += "{" + UpdateGuildList.ToString() + "}" + ",";//更新的公会列表
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and changes no field.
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
			
			// Each step stops at the first failure, so an unreadable name leaves UpdateGuildList
			// untouched.
			if (!ProtocolBase.ParseByte(ref p, ref aResult))//结果
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pNewGuildName))//申请的公会
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pOldGuildName))//取消申请的公会
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_GetGuildList>(ref p, out UpdateGuildList))//更新的公会列表
				return false;
			
            return true;
        }
    }
}
