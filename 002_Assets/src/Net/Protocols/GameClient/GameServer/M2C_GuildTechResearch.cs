/*
 * Holds the server's reply to a guild technology research request: a result byte, technology
 * records, guild technology records, the guild's info, and updated items. PackMembers and
 * UnpackMembers go through these five fields after the base fields in one fixed order. Arrays go
 * through the ProtocolBase array helpers, and the guild info is nested with the false flag on both
 * sides. DefaultToString and DefaultParse use the same order as comma-separated text, with arrays
 * handled by ArrayToString and ParseArray and the nested info in braces. DefaultPack and
 * DefaultUnpack add only the optional leading protocol ID and the index where reading stopped.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 公会科技研究返回
    /// </summary>
    public class M2C_GuildTechResearch : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte result = 0;

        /// <summary>
        /// 科技数据
        /// </summary>
        public DB_TECH_DATA[] allTechDBData = new DB_TECH_DATA[0];

        /// <summary>
        /// 公会科技
        /// </summary>
        public DB_TECH_GUILD_DATA[] allGTechDBData = new DB_TECH_GUILD_DATA[0];

        /// <summary>
        /// 公会信息
        /// </summary>
        public GuildInfo myGuildInfo = new GuildInfo();

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] allItems = new DB_ITEM_DATA[0];

        public M2C_GuildTechResearch()
        {
            // Sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_GuildTechResearch;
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
			packer.Pack_byte(result);//结果
			// The two tech arrays sit next to each other with different element types; swapping
			// their order on only one side would read guild tech bytes as DB_TECH_DATA.
			packer.PackArray((ProtocolBase[])allTechDBData);//科技数据
			packer.PackArray((ProtocolBase[])allGTechDBData);//公会科技
			// This false is matched by the false passed to GetProtocolBase in UnpackMembers.
			packer.PackProtocolBase(myGuildInfo, false);//公会信息
			packer.PackArray((ProtocolBase[])allItems);//更新的道具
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
            // Records where reading stopped, just past allItems.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			result = Unpacker.Get_byte();//结果
			// Each array is replaced by whatever GetArray_ProtocolBase returns, so the empty
			// arrays set at construction are not kept.
			allTechDBData = Unpacker.GetArray_ProtocolBase<DB_TECH_DATA>();//科技数据
			allGTechDBData = Unpacker.GetArray_ProtocolBase<DB_TECH_GUILD_DATA>();//公会科技
			myGuildInfo = Unpacker.GetProtocolBase<GuildInfo>(false);//公会信息
			allItems = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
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
			// Written as hex, so a result of 0 becomes "0,".
			formatString += result.ToString("x") + ",";//结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])allTechDBData) + ",";//科技数据
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])allGTechDBData) + ",";//公会科技
			// The braces match the ParseProtocol step for GuildInfo in DefaultParse.
			formatString += "{" + myGuildInfo.ToString() + "}" + ",";//公会信息
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])allItems) + ",";//更新的道具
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
				
				// Skips past the first "}," that closes the base part.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are parsed in DefaultToString order, and the first failure returns false
			// while later fields keep their previous values.
			if (!ProtocolBase.ParseByte(ref p, ref result))//结果
				return false;
			
			if (!ProtocolBase.ParseArray<DB_TECH_DATA>(ref p, out allTechDBData))//科技数据
				return false;
			
			if (!ProtocolBase.ParseArray<DB_TECH_GUILD_DATA>(ref p, out allGTechDBData))//公会科技
				return false;
			
			if (!ProtocolBase.ParseProtocol<GuildInfo>(ref p, out myGuildInfo))//公会信息
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out allItems))//更新的道具
				return false;
			
            return true;
        }
    }
}
