/*
 * Describes one event: its id, name, description, a one-byte state, an expiry time and reward
 * amounts of points, money, link points, AP, experience, an item and a hero. PackMembers,
 * UnpackMembers, DefaultToString and DefaultParse all walk the fields in the same order after the
 * base part. Changing the order or a type in one of them without the others misaligns every later
 * field.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 活动数据
    /// </summary>
    public class BKEventClient : ProtocolBase
    {
        /// <summary>
        /// 活动编号
        /// </summary>
        public uint uID = 0;

        /// <summary>
        /// 活动名
        /// </summary>
        public string pName = string.Empty;

        /// <summary>
        /// 活动说明
        /// </summary>
        public string pDescription = string.Empty;

        /// <summary>
        /// 状态(1进行中,2关闭中)
        /// </summary>
        public byte cState = 0;

        /// <summary>
        /// 结束时间
        /// </summary>
        public long lExpiretime = 0;

        /// <summary>
        /// 奖励免费点数
        /// </summary>
        public int nFreePoints = 0;

        /// <summary>
        /// 奖励金钱
        /// </summary>
        public int nMoney = 0;

        /// <summary>
        /// 奖励友情点
        /// </summary>
        public int nLink = 0;

        /// <summary>
        /// 奖励体力
        /// </summary>
        public int nAP = 0;

        /// <summary>
        /// 奖励经验
        /// </summary>
        public long lExp = 0;

        /// <summary>
        /// 奖励道具
        /// </summary>
        public uint uVitemID = 0;

        /// <summary>
        /// 奖励武将
        /// </summary>
        public uint uHeroXID = 0;

        public BKEventClient()
        {
            // The fixed ID lets DefaultPack write this message's code when packID is true.
            ID = ProtocolID.BKEventClient;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID is written only on request, so a caller unpacking the bytes must pass the
			// same choice.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// After the base members, the layout is a 4-byte id, two length-prefixed strings, 1
			// byte of state, 8 bytes of expiry, four 4-byte ints, 8 bytes of experience and two
			// 4-byte ids.
			packer.Pack_uint32(uID);//活动编号
			packer.Pack_string(pName);//活动名
			packer.Pack_string(pDescription);//活动说明
			// State is a single byte, so it takes one byte on the wire.
			packer.Pack_byte(cState);//状态(1进行中,2关闭中)
			packer.Pack_int64(lExpiretime);//结束时间
			packer.Pack_int32(nFreePoints);//奖励免费点数
			packer.Pack_int32(nMoney);//奖励金钱
			packer.Pack_int32(nLink);//奖励友情点
			packer.Pack_int32(nAP);//奖励体力
			packer.Pack_int64(lExp);//奖励经验
			packer.Pack_uint32(uVitemID);//奖励道具
			packer.Pack_uint32(uHeroXID);//奖励武将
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
            // Records the total bytes consumed, including the optional ID.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			uID = Unpacker.Get_uint32();//活动编号
			pName = Unpacker.Get_string();//活动名
			pDescription = Unpacker.Get_string();//活动说明
			// The byte read here must line up with the single byte Pack_byte wrote.
			cState = Unpacker.Get_byte();//状态(1进行中,2关闭中)
			lExpiretime = Unpacker.Get_int64();//结束时间
			nFreePoints = Unpacker.Get_int32();//奖励免费点数
			nMoney = Unpacker.Get_int32();//奖励金钱
			nLink = Unpacker.Get_int32();//奖励友情点
			nAP = Unpacker.Get_int32();//奖励体力
			lExp = Unpacker.Get_int64();//奖励经验
			uVitemID = Unpacker.Get_uint32();//奖励道具
			uHeroXID = Unpacker.Get_uint32();//奖励武将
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
			// Hex output shows signed values in two's complement; for example, nMoney -1 gives
			// "ffffffff" and uID 26 gives "1a".
			formatString += uID.ToString("x") + ",";//活动编号
			formatString += pName + ",";//活动名
			formatString += pDescription + ",";//活动说明
			formatString += cState.ToString("x") + ",";//状态(1进行中,2关闭中)
			formatString += lExpiretime.ToString("x") + ",";//结束时间
			formatString += nFreePoints.ToString("x") + ",";//奖励免费点数
			formatString += nMoney.ToString("x") + ",";//奖励金钱
			formatString += nLink.ToString("x") + ",";//奖励友情点
			formatString += nAP.ToString("x") + ",";//奖励体力
			formatString += lExp.ToString("x") + ",";//奖励经验
			formatString += uVitemID.ToString("x") + ",";//奖励道具
			formatString += uHeroXID.ToString("x") + ",";//奖励武将
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace means a base part is present; it is parsed, and the text is then cut
			// after the first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Each field is parsed in the order DefaultToString writes it, and the method returns
			// false at the first field that fails.
			if (!ProtocolBase.ParseUInt(ref p, ref uID))//活动编号
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pName))//活动名
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pDescription))//活动说明
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cState))//状态(1进行中,2关闭中)
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lExpiretime))//结束时间
				return false;
			
			// The four reward ints are parsed back as signed 32-bit values, matching their
			// ToString("x") output.
			if (!ProtocolBase.ParseInt(ref p, ref nFreePoints))//奖励免费点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nMoney))//奖励金钱
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nLink))//奖励友情点
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAP))//奖励体力
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lExp))//奖励经验
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uVitemID))//奖励道具
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uHeroXID))//奖励武将
				return false;
			
            return true;
        }
    }
}
