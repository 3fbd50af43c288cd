/*
 * Delivers a card-draw list: a draw-type byte, an array of draw-card entries and an array of
 * integer probabilities. Binary packing and unpacking, and text formatting and parsing, each
 * handle these three members in that order after the base members. Nothing here ties the lengths
 * of the two arrays together, so any pairing of entries with probabilities is left to the code
 * that uses them.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 抽卡武将列表
    /// </summary>
    public class M2C_GetDrawCardList : ProtocolBase
    {
        /// <summary>
        /// 抽卡类型
        /// </summary>
        public byte cDrawCardType = 0;

        /// <summary>
        /// 武将列表
        /// </summary>
        public DrawCardInfo[] uDrawCardList = new DrawCardInfo[0];

        /// <summary>
        /// 机率
        /// </summary>
        public int[] nProbs = new int[0];

        public M2C_GetDrawCardList()
        {
            ID = ProtocolID.M2C_GetDrawCardList;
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
			packer.Pack_byte(cDrawCardType);//抽卡类型
			// Object arrays go through the ProtocolBase[] overload of PackArray.
			packer.PackArray((ProtocolBase[])uDrawCardList);//武将列表
			// The int array uses a separate overload, and is read back with GetArray_int32.
			packer.PackArray(nProbs);//机率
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
			cDrawCardType = Unpacker.Get_byte();//抽卡类型
			// This must be read before nProbs, because PackMembers wrote the entries first.
			uDrawCardList = Unpacker.GetArray_ProtocolBase<DrawCardInfo>();//武将列表
			nProbs = Unpacker.GetArray_int32();//机率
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
			formatString += cDrawCardType.ToString("x") + ",";//抽卡类型
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])uDrawCardList) + ",";//武将列表
			// ArrayToString also has an int[] overload, which is used here for the probabilities.
			formatString += ProtocolBase.ArrayToString(nProbs) + ",";//机率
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
			
			// A false from any of the three steps returns immediately.
			if (!ProtocolBase.ParseByte(ref p, ref cDrawCardType))//抽卡类型
				return false;
			
			if (!ProtocolBase.ParseArray<DrawCardInfo>(ref p, out uDrawCardList))//武将列表
				return false;
			
			// The int[] out parameter selects the integer ParseArray, with no type argument
			// needed.
			if (!ProtocolBase.ParseArray(ref p, out nProbs))//机率
				return false;
			
            return true;
        }
    }
}
