/*
 * Holds the server's answer to a quest completion: a result code, resource and point snapshots,
 * the changed items and quests, a reward text and activity data. PackMembers writes these seven
 * fields, and UnpackMembers reads them back, in one fixed order after the base members.
 * DefaultToString and DefaultParse use that same order for the text form. DefaultPack and
 * DefaultUnpack only add an optional leading protocol ID, and store the buffer or the read
 * position.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 完成任务返回
    /// </summary>
    public class M2C_FinishQuest : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// Implicit values run 0 to 6 in declaration order, so inserting a member in the middle
            /// would shift the code that every later byte value maps to.
            /// </summary>
            SUCCESS,
            NOT_VALID,
            PACK_FULL,
            CAN_NOT,
            NOT_ENOUGH,
            NOT_ENOUGH_POP,
            INTIME_CAN_RETURN,
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData aPointsData = new M2C_PointsData();

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] UpdateItem = new DB_ITEM_DATA[0];

        /// <summary>
        /// 更新的任务
        /// </summary>
        public DB_QUEST_DATA[] UpdateQuestData = new DB_QUEST_DATA[0];

        /// <summary>
        /// 奖励说明
        /// </summary>
        public string pRewardString = string.Empty;

        /// <summary>
        /// 活动数据
        /// </summary>
        public BKEventClient[] BKEventData = new BKEventClient[0];

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // No range check is made, so a byte outside 0 to 6 casts to a RESULT that no member
            // names.
            get { return (RESULT)cResult; }
        }

        public M2C_FinishQuest()
        {
            ID = ProtocolID.M2C_FinishQuest;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            // A fresh packer is made on each call, so Data is fully replaced rather than appended
            // to.
            BinaryPacker packer = new BinaryPacker();
			
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(cResult);//返回结果
			// The false passed here is also passed to GetProtocolBase when unpacking, which keeps
			// both sides in step.
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(aPointsData, false);//点数
			// The cast is an array reference conversion, so it reinterprets the same array without
			// copying it.
			packer.PackArray((ProtocolBase[])UpdateItem);//更新的道具
			packer.PackArray((ProtocolBase[])UpdateQuestData);//更新的任务
			packer.Pack_string(pRewardString);//奖励说明
			packer.PackArray((ProtocolBase[])BKEventData);//活动数据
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
			cResult = Unpacker.Get_byte();//返回结果
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			aPointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			UpdateItem = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
			UpdateQuestData = Unpacker.GetArray_ProtocolBase<DB_QUEST_DATA>();//更新的任务
			pRewardString = Unpacker.Get_string();//奖励说明
			BKEventData = Unpacker.GetArray_ProtocolBase<BKEventClient>();//活动数据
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
			formatString += cResult.ToString("x") + ",";//返回结果
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + aPointsData.ToString() + "}" + ",";//点数
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateItem) + ",";//更新的道具
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateQuestData) + ",";//更新的任务
			// The reward text goes in as it is, without braces, unlike the nested objects and
			// arrays around it.
			formatString += pRewardString + ",";//奖励说明
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])BKEventData) + ",";//活动数据
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty input is accepted and leaves every field unchanged.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				// The base section sits inside the leading brace, so it is parsed before this
				// class's own fields.
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Each step consumes its value from the front of p; the first failure returns false,
			// with earlier fields already overwritten.
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out aPointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out UpdateItem))//更新的道具
				return false;
			
			if (!ProtocolBase.ParseArray<DB_QUEST_DATA>(ref p, out UpdateQuestData))//更新的任务
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pRewardString))//奖励说明
				return false;
			
			if (!ProtocolBase.ParseArray<BKEventClient>(ref p, out BKEventData))//活动数据
				return false;
			
            return true;
        }
    }
}
