/*
 * Sends quest updates to the client together with event data: one array of quest records and one
 * of event records, both handled as ProtocolBase arrays. The binary routines and the text routines
 * all keep the order quests then events, after the base class's fields. DefaultPack adds a 32-bit
 * ID only when asked, and DefaultUnpack reads one only when asked, so both sides must use the same
 * flag.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 任务更新
    /// </summary>
    public class M2C_UpdateQuest : ProtocolBase
    {
        /// <summary>
        /// 更新的任务
        /// </summary>
        public DB_QUEST_DATA[] UpdateQuestData = new DB_QUEST_DATA[0];

        /// <summary>
        /// 活动数据
        /// </summary>
        public BKEventClient[] BKEventData = new BKEventClient[0];

        public M2C_UpdateQuest()
        {
            // Ensures a packed message carries this class's ID.
            ID = ProtocolID.M2C_UpdateQuest;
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
			// Quests go before events, and UnpackMembers reads them in that order; swapping one
			// side alone would misread both arrays.
			packer.PackArray((ProtocolBase[])UpdateQuestData);//更新的任务
			packer.PackArray((ProtocolBase[])BKEventData);//活动数据
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				// Read only when the buffer was packed with its ID.
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Keeps the unpacker's final position in UnpackedIndex.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			UpdateQuestData = Unpacker.GetArray_ProtocolBase<DB_QUEST_DATA>();//更新的任务
			BKEventData = Unpacker.GetArray_ProtocolBase<BKEventClient>();//活动数据
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// An empty base string still produces "{},", so the braced base section is always
			// present.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateQuestData) + ",";//更新的任务
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])BKEventData) + ",";//活动数据
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and leaves both arrays unchanged.
			if (p == string.Empty)
				return true;
			// A braced base section is parsed by the base, then skipped up to the first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseArray<DB_QUEST_DATA>(ref p, out UpdateQuestData))//更新的任务
				return false;
			
			// Reached only if the quest array parsed. If this fails, UpdateQuestData already holds
			// its new value.
			if (!ProtocolBase.ParseArray<BKEventClient>(ref p, out BKEventData))//活动数据
				return false;
			
            return true;
        }
    }
}
