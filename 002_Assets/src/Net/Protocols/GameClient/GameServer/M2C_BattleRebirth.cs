/*
 * Reply to a battle revive request, carrying the updated items and the sequence number of the
 * reviving command. Items travel as an array of DB_ITEM_DATA, packed and unpacked with the array
 * helpers and printed and parsed as one array, followed by a single int. All four conversion
 * methods use the order items then command number.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 战斗复活返回
    /// </summary>
    public class M2C_BattleRebirth : ProtocolBase
    {
        /// <summary>
        /// 更新的道具
        /// </summary>
        public DB_ITEM_DATA[] UpdateItem = new DB_ITEM_DATA[0];

        /// <summary>
        /// 复活的指令序号
        /// </summary>
        public int nThCmd = 0;

        /// <summary>
        /// Sets the ID that DefaultPack writes when packID is true.
        /// </summary>
        public M2C_BattleRebirth()
        {
            ID = ProtocolID.M2C_BattleRebirth;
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
			// The cast treats the same array as ProtocolBase[] without copying it, so PackArray
			// sees the current elements.
			packer.PackArray((ProtocolBase[])UpdateItem);//更新的道具
			packer.Pack_int32(nThCmd);//复活的指令序号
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
			// The field is replaced by the array that the unpacker builds.
			UpdateItem = Unpacker.GetArray_ProtocolBase<DB_ITEM_DATA>();//更新的道具
			nThCmd = Unpacker.Get_int32();//复活的指令序号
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
			// The whole array becomes one text element, followed by a single comma like the scalar
			// fields.
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])UpdateItem) + ",";//更新的道具
			formatString += nThCmd.ToString("x") + ",";//复活的指令序号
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
			
			// UpdateItem is an out argument, so it is reassigned even when parsing fails.
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out UpdateItem))//更新的道具
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nThCmd))//复活的指令序号
				return false;
			
            return true;
        }
    }
}
