/*
 * Sends one byte that chooses how to draw cards, with the Colume enum naming its values. The byte
 * follows the base class fields in the binary form and the brace group in the text form. Both
 * pairs of methods read it back from the same place.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求抽卡
    /// </summary>
    public class C2M_DrawCard : ProtocolBase
    {
        /// <summary>
        /// 抽卡类型
        /// </summary>
        public enum Colume : byte
        {
            /// <summary>
            /// Numbering starts at 1, so a freshly built request with cType 0 matches no member.
            /// </summary>
            Point = 1,            //点数抽卡
            Money = 2,            //铜钱抽卡
            Link = 3,            //友情抽卡
            PointX10 = 4,            //点数十连抽
            MoneyX10 = 5,            //铜钱十连抽
            LinkX10 = 6,            //友情十连抽
            WineX10 = 7,            //酒十连抽
        }

        /// <summary>
        /// 抽卡类型(Colume)
        /// </summary>
        public byte cType = 0;

        public C2M_DrawCard()
        {
            ID = ProtocolID.C2M_DrawCard;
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
			// cType is a raw byte rather than Colume, so callers cast; for example,
			// (byte)Colume.PointX10 gives 4. Any byte value is packed as it stands.
			packer.Pack_byte(cType);//抽卡类型(Colume)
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
			cType = Unpacker.Get_byte();//抽卡类型(Colume)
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
			// Hex output differs from decimal only above 9, which no Colume member reaches, so
			// PointX10 still shows as 4.
			formatString += cType.ToString("x") + ",";//抽卡类型(Colume)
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
			
			// Nothing in this method compares the parsed byte with the Colume members.
			if (!ProtocolBase.ParseByte(ref p, ref cType))//抽卡类型(Colume)
				return false;

            return true;
        }
    }
}
