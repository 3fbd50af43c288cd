/*
 * Carries a guild's summary, its identity, leader, level, flag, member counts and five membership
 * booleans, and converts it to and from a binary buffer and a comma-separated text form.
 * PackMembers and UnpackMembers walk the same thirteen fields in the same order after the base
 * class fields, because the binary layout is purely positional and carries no field tags.
 * DefaultToString writes each field followed by a comma, and DefaultParse consumes them back in
 * that order. Adding or reordering a field means editing all four methods together, or the two
 * sides of a round trip stop matching.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 公会信息
    /// </summary>
    public class GuildInfo : ProtocolBase
    {
        /// <summary>
        /// 公会编号
        /// </summary>
        public long lGid = 0;

        /// <summary>
        /// 公会名
        /// </summary>
        public string pName = string.Empty;

        /// <summary>
        /// 会长ID
        /// </summary>
        public long lLeader = 0;

        /// <summary>
        /// 会长名字
        /// </summary>
        public string pLeaderName = string.Empty;

        /// <summary>
        /// 公会等级
        /// </summary>
        public byte cLevel = 0;

        /// <summary>
        /// 标志(1可改名)
        /// </summary>
        public uint flag = 0;

        /// <summary>
        /// 成员数
        /// </summary>
        public int nNum = 0;

        /// <summary>
        /// 成员上限
        /// </summary>
        public int nMaxNum = 0;

        /// <summary>
        /// 是否为成员
        /// </summary>
        public bool bMember = false;

        /// <summary>
        /// 是否申请中
        /// </summary>
        public bool bAsker = false;

        /// <summary>
        /// 是否已有公会
        /// </summary>
        public bool bGuild = false;

        /// <summary>
        /// 是否为会长
        /// </summary>
        public bool bLeader = false;

        /// <summary>
        /// 是否为预备会长
        /// </summary>
        public bool bReserveLeader = false;

        /// <summary>
        /// Fixes ID so the optional header written by DefaultPack identifies this message type.
        /// </summary>
        public GuildInfo()
        {
            ID = ProtocolID.GuildInfo;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID is prepended only on request, so a caller packing this as a nested value can
			// leave the header out.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            // The finished bytes are kept in Data instead of being returned, so callers read Data
            // after this call.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			// Base class fields go first; UnpackMembers reads them first as well, keeping both
			// sides aligned.
			base.PackMembers(ref packer);	
			packer.Pack_int64(lGid);//公会编号
			// The two strings sit between 64-bit fields, so their encoded length decides where
			// lLeader begins when read.
			packer.Pack_string(pName);//公会名
			packer.Pack_int64(lLeader);//会长ID
			packer.Pack_string(pLeaderName);//会长名字
			packer.Pack_byte(cLevel);//公会等级
			packer.Pack_uint32(flag);//标志(1可改名)
			packer.Pack_int32(nNum);//成员数
			packer.Pack_int32(nMaxNum);//成员上限
			// The five booleans are packed one after another, and UnpackMembers reads them in this
			// same order.
			packer.Pack_boolean(bMember);//是否为成员
			packer.Pack_boolean(bAsker);//是否申请中
			packer.Pack_boolean(bGuild);//是否已有公会
			packer.Pack_boolean(bLeader);//是否为会长
			packer.Pack_boolean(bReserveLeader);//是否为预备会长
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				// The ID is read only when the sender packed it; the raw U32 is cast to ProtocolID
				// without any range check.
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Stores the unpacker's Index after the last field, recording how far into UnpackData
            // this message reached.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			lGid = Unpacker.Get_int64();//公会编号
			pName = Unpacker.Get_string();//公会名
			lLeader = Unpacker.Get_int64();//会长ID
			pLeaderName = Unpacker.Get_string();//会长名字
			cLevel = Unpacker.Get_byte();//公会等级
			flag = Unpacker.Get_uint32();//标志(1可改名)
			nNum = Unpacker.Get_int32();//成员数
			nMaxNum = Unpacker.Get_int32();//成员上限
			bMember = Unpacker.Get_boolean();//是否为成员
			bAsker = Unpacker.Get_boolean();//是否申请中
			bGuild = Unpacker.Get_boolean();//是否已有公会
			bLeader = Unpacker.Get_boolean();//是否为会长
			bReserveLeader = Unpacker.Get_boolean();//是否为预备会长
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// Base output is wrapped in braces and an empty base still emits "{},", so the text
			// always opens with a brace block that DefaultParse can skip.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			formatString += lGid.ToString("x") + ",";//公会编号
			// Names are written as they are, without quotes or escaping.
			formatString += pName + ",";//公会名
			formatString += lLeader.ToString("x") + ",";//会长ID
			formatString += pLeaderName + ",";//会长名字
			formatString += cLevel.ToString("x") + ",";//公会等级
			formatString += flag.ToString("x") + ",";//标志(1可改名)
			formatString += nNum.ToString("x") + ",";//成员数
			formatString += nMaxNum.ToString("x") + ",";//成员上限
			// Booleans are written as "1," or "0," instead of True or False.
			formatString += bMember == true ? "1," : "0,";//是否为成员
			formatString += bAsker == true ? "1," : "0,";//是否申请中
			formatString += bGuild == true ? "1," : "0,";//是否已有公会
			formatString += bLeader == true ? "1," : "0,";//是否为会长
			formatString += bReserveLeader == true ? "1," : "0,";//是否为预备会长
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input counts as success and leaves the current field values in place.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Only the first "}," is searched for; if there is none, p stays as the base left
				// it.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Each parse call consumes its part of p; a false result stops the method, leaving
			// earlier fields updated and later ones untouched.
			if (!ProtocolBase.ParseLong(ref p, ref lGid))//公会编号
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pName))//公会名
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lLeader))//会长ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pLeaderName))//会长名字
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cLevel))//公会等级
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref flag))//标志(1可改名)
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nNum))//成员数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nMaxNum))//成员上限
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bMember))//是否为成员
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bAsker))//是否申请中
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bGuild))//是否已有公会
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bLeader))//是否为会长
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bReserveLeader))//是否为预备会长
				return false;
			
            return true;
        }
    }
}
