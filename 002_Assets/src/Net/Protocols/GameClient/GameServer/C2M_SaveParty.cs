/*
 * Describes a request to save a party: an array of hero unique IDs, a one-byte cost type and a
 * one-byte party index, converted between object, binary and text forms. PackMembers sets the
 * order: base members, HeroUniqIDs, cType, cPartyNum. The other three conversions follow that
 * order. The nested COST_TYPE enum holds result codes from 0 to 3 rather than cost kinds.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求保存队伍
    /// </summary>
    public class C2M_SaveParty : ProtocolBase
    {
        /// <summary>
        /// 执行命令类型
        /// 0成功、1传入参数出错、2队伍数超出逻辑服务器限定、3执行保存需要的钱不够
        /// </summary>
        public enum COST_TYPE : byte
        {
            /// <summary>
            /// 0 is the only success value; 1 to 3 each name a distinct failure.
            /// </summary>
            SUCCESS = 0,            //成功
            F_DATA = 1,             //传入参数出错
            F_OUTNUMBER = 2,        //队伍数超出逻辑服务器限定
            F_NOT_ENOUGH_COST = 3,  //执行保存需要的钱不够
        }

        /// <summary>
        /// 保存武将ID列表
        /// </summary>
        public Int64[] HeroUniqIDs = null;

        /// <summary>
        /// 需要花费的类型
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 队伍索引（数组：前排后排）
        /// </summary>
        public byte cPartyNum = 0;

        public C2M_SaveParty()
        {
            // The ID set here is what DefaultPack writes when packID is true.
            ID = ProtocolID.C2M_SaveParty;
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
			// The ID array comes before both single bytes, so the number of entries in HeroUniqIDs
			// moves where cType and cPartyNum land in the buffer.
			packer.PackArray(HeroUniqIDs);//保存武将ID列表
			packer.Pack_byte(cType);//需要花费的类型
			// cPartyNum is one byte, so a party index ranges from 0 to 255.
			packer.Pack_byte(cPartyNum);//队伍索引（数组：前排后排）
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
            // Keeps the unpacker's Index after cPartyNum, the last field read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			HeroUniqIDs = Unpacker.GetArray_int64();//保存武将ID列表
			cType = Unpacker.Get_byte();//需要花费的类型
			cPartyNum = Unpacker.Get_byte();//队伍索引（数组：前排后排）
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
			formatString += ProtocolBase.ArrayToString(HeroUniqIDs) + ",";//保存武将ID列表
			// Both bytes print in hex, so a party index of 12 appears as "c,".
			formatString += cType.ToString("x") + ",";//需要花费的类型
			formatString += cPartyNum.ToString("x") + ",";//队伍索引（数组：前排后排）
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace opens the base section, which is parsed and then skipped through the
			// first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// HeroUniqIDs is an out parameter and is always reassigned by this call; after it each
			// byte field is parsed in turn, and any failure returns false at once.
			if (!ProtocolBase.ParseArray(ref p, out HeroUniqIDs))//保存武将ID列表
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cType))//需要花费的类型
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cPartyNum))//队伍索引（数组：前排后排）
				return false;

            return true;
        }
    }
}
