/*
 * Carries the server's reply to a card draw: a result code, the drawn heroes, hero collection log
 * entries and collection picture IDs. The result travels as a raw byte in cResult and is exposed
 * as the RESULT enum through the read-only GetAndSetResult property. PackMembers and UnpackMembers
 * move the members in the same fixed order after the base class fields. DefaultToString and
 * DefaultParse follow that order in text.
 */
using System;
using TELRELIN.Util;
using TELRELIN.Network.Protocols.GameDB;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 抽卡返回
    /// </summary>
    public class M2C_DrawCard : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// Members take implicit values from 0 in declaration order, so a cResult of 0 means
            /// RESULT_SUCCESS and 4 means CARD_NUM_FULL; inserting a member shifts every later
            /// value.
            /// </summary>
            RESULT_SUCCESS,
            RESULT_NO_ENOUGH_POINTS,
            RESULT_FULL_OF_HERO,
            RESULT_NO_CARD,
            CARD_NUM_FULL,
            GUEST_DRAW,
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 抽到的武将
        /// </summary>
        public DB_HERO_DATA[] dbHeroData = new DB_HERO_DATA[0];

        /// <summary>
        /// 武将图鉴
        /// </summary>
        public DB_LOG_HERO[] LogHeros = new DB_LOG_HERO[0];

        /// <summary>
        /// 武将图鉴图片
        /// </summary>
        public uint[] uHeroPicIDs = new uint[0];

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // The stored byte is cast without a check, so a byte of 6 or more yields a RESULT
            // value with no named member.
            get { return (RESULT)cResult; }
        }

        public M2C_DrawCard()
        {
            ID = ProtocolID.M2C_DrawCard;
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
			// The typed array is passed as ProtocolBase[] through array covariance; the unpacker
			// rebuilds it with the DB_HERO_DATA type argument.
			packer.PackArray((ProtocolBase[])dbHeroData);//抽到的武将
			packer.PackArray((ProtocolBase[])LogHeros);//武将图鉴
			packer.PackArray(uHeroPicIDs);//武将图鉴图片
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
			cResult = Unpacker.Get_byte();//返回结果
			dbHeroData = Unpacker.GetArray_ProtocolBase<DB_HERO_DATA>();//抽到的武将
			LogHeros = Unpacker.GetArray_ProtocolBase<DB_LOG_HERO>();//武将图鉴
			uHeroPicIDs = Unpacker.GetArray_uint32();//武将图鉴图片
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
			// Writes the byte as lowercase hexadecimal, so a result of 10 appears as "a,".
			formatString += cResult.ToString("x") + ",";//返回结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])dbHeroData) + ",";//抽到的武将
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])LogHeros) + ",";//武将图鉴
			formatString += ProtocolBase.ArrayToString(uHeroPicIDs) + ",";//武将图鉴图片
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
			
				// The base class parses its own fields from the text after the opening brace, and
				// only then is the block skipped.
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			// Because these are out arguments, each field is assigned even when its parse fails. A
			// failure returns false with the earlier fields already replaced.
			if (!ProtocolBase.ParseArray<DB_HERO_DATA>(ref p, out dbHeroData))//抽到的武将
				return false;
			
			if (!ProtocolBase.ParseArray<DB_LOG_HERO>(ref p, out LogHeros))//武将图鉴
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out uHeroPicIDs))//武将图鉴图片
				return false;
			
            return true;
        }
    }
}
