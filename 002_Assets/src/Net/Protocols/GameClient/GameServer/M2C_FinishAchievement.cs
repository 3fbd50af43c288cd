/*
 * Carries the server's reply to finishing an achievement: a result code, account resources, the
 * finished achievement record and updated items. The raw byte cResult is exposed as the RESULT
 * enum through GetAndSetResult, which only reads. Members are packed and unpacked in the same
 * fixed order after the base class fields. DefaultToString and DefaultParse handle the same
 * members as text.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 完成成就返回
    /// </summary>
    public class M2C_FinishAchievement : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// Values run from 0 to 4 in declaration order, so a cResult of 2 reads as PACK_FULL;
            /// reordering members changes what each byte means.
            /// </summary>
            SUCCESS,
            NOT_VALID,
            PACK_FULL,
            CAN_NOT,
            NOT_ENOUGH,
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
        /// 完成的成就
        /// </summary>
        public DB_ACHIEVEMENT_DATA AchievementData = new DB_ACHIEVEMENT_DATA();

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] UpdateItem = new DB_ITEM_DATA[0];

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // The cast does no range check, so a byte of 5 or more gives an unnamed RESULT value.
            get { return (RESULT)cResult; }
        }

        public M2C_FinishAchievement()
        {
            ID = ProtocolID.M2C_FinishAchievement;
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
			packer.Pack_byte(cResult);//返回结果
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(AchievementData, false);//完成的成就
			// Items go last as an array, after the nested resource and achievement messages.
			packer.PackArray((ProtocolBase[])UpdateItem);//更新的道具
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
            // Records the unpacker's Index once every member has been read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//返回结果
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			AchievementData = Unpacker.GetProtocolBase<DB_ACHIEVEMENT_DATA>(false);//完成的成就
			UpdateItem = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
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
			// For example, a cResult of 3 is written as "3," and a cResult of 12 as "c,".
			formatString += cResult.ToString("x") + ",";//返回结果
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + AchievementData.ToString() + "}" + ",";//完成的成就
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateItem) + ",";//更新的道具
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text succeeds and leaves every member unchanged.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Skips past the first "}," after the base fields, so the result text must follow
				// that marker.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			// Each ParseProtocol step reassigns its field through out, even on failure.
			if (!ProtocolBase.ParseProtocol<DB_ACHIEVEMENT_DATA>(ref p, out AchievementData))//完成的成就
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out UpdateItem))//更新的道具
				return false;
			
            return true;
        }
    }
}
