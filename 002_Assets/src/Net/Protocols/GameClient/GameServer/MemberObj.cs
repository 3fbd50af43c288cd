/*
 * Holds one guild member's record and converts it between a binary buffer and a comma-separated
 * text form. Pack and Unpack on the base class reach DefaultPack and DefaultUnpack, which handle
 * an optional leading 32-bit ID and then hand one packer or reader to PackMembers or
 * UnpackMembers. Those two write and read the fields in one fixed order, ending with the nested
 * main-hero record. DefaultToString and DefaultParse keep that same order in text, with numbers as
 * lowercase hex, so adding or moving a field means changing all four methods together.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 公会成员
    /// </summary>
    public class MemberObj : ProtocolBase
    {
        /// <summary>
        /// ROLE ID
        /// </summary>
        public long lAid = 0;

        /// <summary>
        /// 公会编号
        /// </summary>
        public long lGid = 0;

        /// <summary>
        /// 名字
        /// </summary>
        public string pName = string.Empty;

        /// <summary>
        /// 成员类型(A2M_ChangeMemberLevel.MEMBER_TYPE)
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 等级
        /// </summary>
        public int nLevel = 0;

        /// <summary>
        /// 累计点数
        /// </summary>
        public int nTotalPoint = 0;

        /// <summary>
        /// 贡献
        /// </summary>
        public int nContribution = 0;

        /// <summary>
        /// 摇钱树次数
        /// </summary>
        public byte cMoneyTreeCount = 0;

        /// <summary>
        /// 加入时间
        /// </summary>
        public long lJoinTime = 0;

        /// <summary>
        /// 最后登录时间
        /// </summary>
        public long lLoginTime = 0;

        /// <summary>
        /// 留言
        /// </summary>
        public string pMsg = string.Empty;

        /// <summary>
        /// 主将
        /// </summary>
        public DB_HERO_DATA mainHeroDBData = new DB_HERO_DATA();

        /// <summary>
        /// 空的成员数据(未加入公会)
        /// </summary>
        public static MemberObj Empty
        {
            // Returns a fresh default instance on every read, so a caller that edits the result
            // cannot change what later callers get.
            get { return new MemberObj(); }
        }

        public MemberObj()
        {
            ID = ProtocolID.MemberObj;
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
			// Base fields go first, and the order of the calls below is the byte layout, so it
			// must stay identical to UnpackMembers.
			base.PackMembers(ref packer);	
			packer.Pack_int64(lAid);//ROLE ID
			packer.Pack_int64(lGid);//公会编号
			packer.Pack_string(pName);//名字
			packer.Pack_byte(cType);//成员类型(A2M_ChangeMemberLevel.MEMBER_TYPE)
			packer.Pack_int32(nLevel);//等级
			packer.Pack_int32(nTotalPoint);//累计点数
			packer.Pack_int32(nContribution);//贡献
			packer.Pack_byte(cMoneyTreeCount);//摇钱树次数
			packer.Pack_int64(lJoinTime);//加入时间
			packer.Pack_int64(lLoginTime);//最后登录时间
			packer.Pack_string(pMsg);//留言
			// The false flag mirrors the one passed to GetProtocolBase in UnpackMembers; the two
			// must agree or the reader ends at the wrong position.
			packer.PackProtocolBase(mainHeroDBData, false);//主将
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
			lAid = Unpacker.Get_int64();//ROLE ID
			lGid = Unpacker.Get_int64();//公会编号
			pName = Unpacker.Get_string();//名字
			cType = Unpacker.Get_byte();//成员类型(A2M_ChangeMemberLevel.MEMBER_TYPE)
			nLevel = Unpacker.Get_int32();//等级
			nTotalPoint = Unpacker.Get_int32();//累计点数
			nContribution = Unpacker.Get_int32();//贡献
			cMoneyTreeCount = Unpacker.Get_byte();//摇钱树次数
			lJoinTime = Unpacker.Get_int64();//加入时间
			lLoginTime = Unpacker.Get_int64();//最后登录时间
			pMsg = Unpacker.Get_string();//留言
			mainHeroDBData = Unpacker.GetProtocolBase<DB_HERO_DATA>(false);//主将
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// ProtocolBase returns an empty string, so text from this class begins with "{},"; a
			// non-empty base part is wrapped the same way, which lets DefaultParse skip it up to
			// the first "},".
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// Numbers are written as lowercase hex of their two's-complement value, e.g. lAid 255
			// gives "ff" and -1 gives "ffffffffffffffff", which ParseLong turns back into -1.
			formatString += lAid.ToString("x") + ",";//ROLE ID
			formatString += lGid.ToString("x") + ",";//公会编号
			formatString += pName + ",";//名字
			formatString += cType.ToString("x") + ",";//成员类型(A2M_ChangeMemberLevel.MEMBER_TYPE)
			formatString += nLevel.ToString("x") + ",";//等级
			formatString += nTotalPoint.ToString("x") + ",";//累计点数
			formatString += nContribution.ToString("x") + ",";//贡献
			formatString += cMoneyTreeCount.ToString("x") + ",";//摇钱树次数
			formatString += lJoinTime.ToString("x") + ",";//加入时间
			formatString += lLoginTime.ToString("x") + ",";//最后登录时间
			formatString += pMsg + ",";//留言
			formatString += "{" + mainHeroDBData.ToString() + "}" + ",";//主将
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty input counts as success and leaves every field at its current value.
			if (p == string.Empty)
				return true;
			// A leading '{' marks the inherited part; it goes to the base parser, and then
			// everything through the first "}," is dropped, e.g. "{},ff,..." leaves "ff,...".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Each helper cuts the text up to the next comma off the front of p, so the calls must
			// follow the DefaultToString order; the first failure returns false with the earlier
			// fields already set.
			if (!ProtocolBase.ParseLong(ref p, ref lAid))//ROLE ID
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lGid))//公会编号
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pName))//名字
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cType))//成员类型(A2M_ChangeMemberLevel.MEMBER_TYPE)
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nLevel))//等级
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nTotalPoint))//累计点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nContribution))//贡献
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cMoneyTreeCount))//摇钱树次数
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lJoinTime))//加入时间
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lLoginTime))//最后登录时间
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pMsg))//留言
				return false;
			
			// mainHeroDBData is replaced by a new object even when its parsing fails partway, and
			// it becomes null if the remaining text does not start with '{'.
			if (!ProtocolBase.ParseProtocol<DB_HERO_DATA>(ref p, out mainHeroDBData))//主将
				return false;
			
            return true;
        }
    }
}
