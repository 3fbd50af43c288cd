/*
 * Holds a type byte, a creation time and a text string, and converts them between binary and
 * comma-separated text. In each form they come after the base class's members. Both the plain
 * layout and the ID-prefixed layout go through PackMembers and UnpackMembers, so they share one
 * field order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 跑马灯数据
    /// </summary>
    public class DB_MARQUEE_DATA : ProtocolBase
    {
        /// <summary>
        /// 类型
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 建立时间
        /// </summary>
        public long lCreateTime = 0;

        /// <summary>
        /// 内容
        /// </summary>
        public string pContent = string.Empty;

        public DB_MARQUEE_DATA()
        {
            ID = ProtocolID.DB_MARQUEE_DATA;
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
			packer.Pack_byte(cType);//类型
			packer.Pack_int64(lCreateTime);//建立时间
			// The string is packed last, so the fixed-width fields are read before the
			// variable-length text.
			packer.Pack_string(pContent);//内容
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
            // After UnpackMembers, Unpacker.Index is copied into UnpackedIndex, so the reader's
            // final Index is kept once all fields are consumed.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cType = Unpacker.Get_byte();//类型
			lCreateTime = Unpacker.Get_int64();//建立时间
			pContent = Unpacker.Get_string();//内容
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
			formatString += cType.ToString("x") + ",";//类型
			formatString += lCreateTime.ToString("x") + ",";//建立时间
			// The text is appended as it is, with no hex conversion, and is followed by a comma
			// like every other field.
			formatString += pContent + ",";//内容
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
			
			// Parsing begins with cType whether or not a braced base section was skipped first.
			if (!ProtocolBase.ParseByte(ref p, ref cType))//类型
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lCreateTime))//建立时间
				return false;
			
			// The content is parsed last, matching its position in DefaultToString.
			if (!ProtocolBase.ParseString(ref p, ref pContent))//内容
				return false;
			
            return true;
        }
    }
}
