/*
 * Carries the server's reply to finishing adventures. It holds a result code, updated heroes,
 * resource and point snapshots, updated items, the indexes of finished adventure slots, the IDs of
 * gained items and the gained experience as a string. cResult holds the raw byte, and
 * GetAndSetResult reads it as RESULT. PackMembers and UnpackMembers move the eight members after
 * the base class fields in one fixed order. DefaultToString and DefaultParse walk the same order
 * as text, so a member added to one method needs matching changes in the other three.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 完成冒险返回
    /// </summary>
    public class M2C_FinishAdvanture : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// From declaration order, SUCCESS is 0, PACK_FULL 1, NOT_FINISH 2 and CAN_NOT 3.
            /// </summary>
            SUCCESS,
            PACK_FULL,
            NOT_FINISH,
            CAN_NOT,
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 更新的武将
        /// </summary>
        public DB_HERO_DATA[] HeroDatas = new DB_HERO_DATA[0];

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData pointsData = new M2C_PointsData();

        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] UpdateItem = new DB_ITEM_DATA[0];

        /// <summary>
        /// 完成的冒险栏位
        /// </summary>
        public byte[] cIndexs = new byte[0];

        /// <summary>
        /// 获得的道具
        /// </summary>
        public uint[] ItemIDs = new uint[0];

        /// <summary>
        /// 获得的经验
        /// </summary>
        public string pExp = string.Empty;

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // There is no range check, so a cResult of 4 or more casts to a RESULT value with no
            // name.
            get { return (RESULT)cResult; }
        }

        public M2C_FinishAdvanture()
        {
            // The ID assigned here is what DefaultPack writes first when packID is true.
            ID = ProtocolID.M2C_FinishAdvanture;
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
			packer.PackArray((ProtocolBase[])HeroDatas);//更新的武将
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(pointsData, false);//点数
			packer.PackArray((ProtocolBase[])UpdateItem);//更新的道具
			// Slot indexes travel as a byte array, so each index is limited to 0 through 255.
			packer.PackArray(cIndexs);//完成的冒险栏位
			packer.PackArray(ItemIDs);//获得的道具
			// Experience is sent as a string, not a number, and it is the last member on the wire.
			packer.Pack_string(pExp);//获得的经验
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
            // Stores the position reached after the last member, pExp, in UnpackedIndex.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//返回结果
			HeroDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//更新的武将
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			pointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			UpdateItem = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
			cIndexs = Unpacker.GetArray_byte();//完成的冒险栏位
			ItemIDs = Unpacker.GetArray_uint32();//获得的道具
			// This read must stay last to match Pack_string being the final pack call.
			pExp = Unpacker.Get_string();//获得的经验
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
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])HeroDatas) + ",";//更新的武将
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + pointsData.ToString() + "}" + ",";//点数
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateItem) + ",";//更新的道具
			formatString += ProtocolBase.ArrayToString(cIndexs) + ",";//完成的冒险栏位
			formatString += ProtocolBase.ArrayToString(ItemIDs) + ",";//获得的道具
			// pExp goes into the text unwrapped; for example, an experience of 120 ends the text
			// with "120,".
			formatString += pExp + ",";//获得的经验
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace marks the base class block, which the base parser consumes before
			// the rest is skipped up to "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out HeroDatas))//更新的武将
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out pointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out UpdateItem))//更新的道具
				return false;
			
			// The array steps use out, so cIndexs and ItemIDs are reassigned even when parsing
			// fails.
			if (!ProtocolBase.ParseArray(ref p, out cIndexs))//完成的冒险栏位
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out ItemIDs))//获得的道具
				return false;
			
			// pExp is passed by ref and is the final step; returning true means all eight members
			// parsed.
			if (!ProtocolBase.ParseString(ref p, ref pExp))//获得的经验
				return false;
			
            return true;
        }
    }
}
