/*
 * Carries the server's reply to starting an adventure: a one-byte result code, the adventure
 * records, resource and point data, and updated hero records. PackMembers and UnpackMembers write
 * and read the same fields in the same order, after the base class's fields. DefaultToString and
 * DefaultParse use that same order in a brace-and-comma text form. DefaultPack and DefaultUnpack
 * wrap the member routines and can add or read a leading 32-bit protocol ID.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 开始冒险返回
    /// </summary>
    public class M2C_StartAdvanture : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// Values take C# default numbering, from SUCCESS as 0 to ADVANTURE_NOT_EXIST as 6, and
            /// are matched against cResult by number, so inserting or reordering entries changes
            /// what every received byte means.
            /// </summary>
            SUCCESS,
            NOT_HAVE_MONEY,
            NOT_ENOUGH_SPACE,
            REQUIRE_NOT_ENOUGH,
            NOT_HAVE_HERO,
            OTHER_ADVANTURE,
            ADVANTURE_NOT_EXIST,
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 冒险
        /// </summary>
        public DB_ADVANTURE_DATA[] AdvantureDBDatas = new DB_ADVANTURE_DATA[0];

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData pointsData = new M2C_PointsData();

        /// <summary>
        /// 更新的武将
        /// </summary>
        public DB_HERO_DATA[] HeroDBDatas = new DB_HERO_DATA[0];

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // Casts the raw byte with no range check, so a byte above 6 gives an undefined RESULT
            // value rather than an exception; there is no setter, only this read.
            get { return (RESULT)cResult; }
        }

        public M2C_StartAdvanture()
        {
            // Setting ID here lets DefaultPack write the right identifier when packID is true.
            ID = ProtocolID.M2C_StartAdvanture;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// When packID is true the ID goes first as an unsigned 32-bit value, so the receiver
			// must call DefaultUnpack with unpackID set to match.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			// Base fields are written before this class's own, and UnpackMembers reads them back
			// in that same order.
			base.PackMembers(ref packer);	
			packer.Pack_byte(cResult);//返回结果
			packer.PackArray((ProtocolBase[])AdvantureDBDatas);//冒险
			packer.PackProtocolBase(accResData, false);//资源数据
			packer.PackProtocolBase(pointsData, false);//点数
			packer.PackArray((ProtocolBase[])HeroDBDatas);//更新的武将
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			// This flag must match the packID flag used when the buffer was built, or every
			// following field is read from the wrong offset.
			if(unpackID){
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Keeps the unpacker's final position in UnpackedIndex.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//返回结果
			AdvantureDBDatas = Unpacker.GetArray_ProtocolBase<DB_ADVANTURE_DATA>();//冒险
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			pointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			HeroDBDatas = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//更新的武将
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// An empty base string still yields "{},", so the text always opens with a braced base
			// section.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// Written as hex with no prefix: NOT_ENOUGH_SPACE (2) gives "2,", and a byte of 10
			// would give "a,".
			formatString += cResult.ToString("x") + ",";//返回结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])AdvantureDBDatas) + ",";//冒险
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			formatString += "{" + pointsData.ToString() + "}" + ",";//点数
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])HeroDBDatas) + ",";//更新的武将
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves all fields as they were.
			if (p == string.Empty)
				return true;
			// Text without a leading brace skips the base section, and parsing starts at the
			// result byte. With a brace, the base parses its part and everything up to the first
			// "}," is dropped.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are read in DefaultToString's order. The first failure returns false, and
			// fields already parsed keep their new values.
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			if (!ProtocolBase.ParseArray<DB_ADVANTURE_DATA>(ref p, out AdvantureDBDatas))//冒险
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out pointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out HeroDBDatas))//更新的武将
				return false;
			
            return true;
        }
    }
}
