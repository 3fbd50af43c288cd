/*
 * Carries the server's reply to opening an expedition chest: a result code, the player's own
 * expedition data, the item IDs gained and the expedition points gained. PackMembers and
 * UnpackMembers move these four fields through the binary packer and unpacker in one fixed order.
 * DefaultToString and DefaultParse write and read the same fields as comma-separated text.
 * DefaultPack and DefaultUnpack wrap the member routines and can put the protocol ID first, so the
 * packID and unpackID flags on the two ends must agree.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 远征宝箱返回
    /// </summary>
    public class M2C_PvEGetChest : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public int iResult = 0;

        /// <summary>
        /// 自己的远征数据
        /// </summary>
        public PVE_DATA cMyPvEData = new PVE_DATA();

        /// <summary>
        /// 获得的道具
        /// </summary>
        public uint[] aItemArray = new uint[0];

        /// <summary>
        /// 获得的远征点数
        /// </summary>
        public int iBonus = 0;

        public M2C_PvEGetChest()
        {
            ID = ProtocolID.M2C_PvEGetChest;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// When packID is true, the ID is written as an unsigned 32-bit value ahead of every
			// member. A reader must then pass unpackID true, or each field would be read from the
			// wrong bytes.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			// The base members go first, then the four fields in the same order that UnpackMembers
			// reads them back. Reordering only one side misaligns every later field.
			base.PackMembers(ref packer);	
			packer.Pack_int32(iResult);//结果
			// The false flag here matches the false passed to GetProtocolBase in UnpackMembers, so
			// both sides treat the nested data alike.
			packer.PackProtocolBase(cMyPvEData, false);//自己的远征数据
			packer.PackArray(aItemArray);//获得的道具
			packer.Pack_int32(iBonus);//获得的远征点数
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
            // Keeps the reader position after the last field, which shows how much of UnpackData
            // this message took.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			iResult = Unpacker.Get_int32();//结果
			cMyPvEData = Unpacker.GetProtocolBase<PVE_DATA>(false);//自己的远征数据
			aItemArray = Unpacker.GetArray_uint32();//获得的道具
			iBonus = Unpacker.Get_int32();//获得的远征点数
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
			// Integers are written in hex, so iResult 255 becomes "ff," and -1 becomes
			// "ffffffff,".
			formatString += iResult.ToString("x") + ",";//结果
			// The nested data is wrapped in braces, which mark where its own comma-separated text
			// begins and ends.
			formatString += "{" + cMyPvEData.ToString() + "}" + ",";//自己的远征数据
			formatString += ProtocolBase.ArrayToString(aItemArray) + ",";//获得的道具
			formatString += iBonus.ToString("x") + ",";//获得的远征点数
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and leaves every field at its current value.
			if (p == string.Empty)
				return true;
			// A leading '{' marks the "{...}," block that DefaultToString writes for the base
			// part. Without that brace the base parse is skipped and the fields are read from the
			// start of p.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Skips to just past the first "}," that closes the base block. If no such pair
				// remains, p stays as the base parse left it.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Each field is read in the same order DefaultToString wrote it, and the first failure
			// stops the parse with false.
			if (!ProtocolBase.ParseInt(ref p, ref iResult))//结果
				return false;
			
			if (!ProtocolBase.ParseProtocol<PVE_DATA>(ref p, out cMyPvEData))//自己的远征数据
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out aItemArray))//获得的道具
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref iBonus))//获得的远征点数
				return false;
			
            return true;
        }
    }
}
