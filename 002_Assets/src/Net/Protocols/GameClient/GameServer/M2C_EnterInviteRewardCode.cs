/*
 * Carries the server's reply to an entered invite code: a result byte and the quest records it
 * updated. The two members are packed and unpacked after the base class fields in one fixed order.
 * DefaultToString and DefaultParse handle the same members as comma-separated text.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 输入邀请码返回
    /// </summary>
    public class M2C_EnterInviteRewardCode : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 更新的任务
        /// </summary>
        public DB_QUEST_DATA[] QuestData = new DB_QUEST_DATA[0];

        public M2C_EnterInviteRewardCode()
        {
            // The identifier that DefaultPack writes when packID is true comes from this
            // assignment.
            ID = ProtocolID.M2C_EnterInviteRewardCode;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			if(packID)
    	       packer.PackU32((uint)ID);
               
			// Members follow the optional ID, so the receiver must pass the same flag to
			// DefaultUnpack.
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The result byte must come first because UnpackMembers reads it first.
			packer.Pack_byte(cResult);//结果
			packer.PackArray((ProtocolBase[])QuestData);//更新的任务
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
			cResult = Unpacker.Get_byte();//结果
			QuestData = Unpacker.GetArray_ProtocolBase<DB_QUEST_DATA>();//更新的任务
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
			// cResult is written as hex text; for example, 255 becomes "ff,".
			formatString += cResult.ToString("x") + ",";//结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])QuestData) + ",";//更新的任务
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// Base class parsing runs only when the text starts with a brace; text without one
			// goes straight to the result field.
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
			
			// QuestData is an out argument, so it is reassigned even when this step fails.
			if (!ProtocolBase.ParseArray<DB_QUEST_DATA>(ref p, out QuestData))//更新的任务
				return false;
			
            return true;
        }
    }
}
