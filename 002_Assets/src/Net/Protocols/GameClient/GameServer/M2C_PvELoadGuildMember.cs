/*
 * Carries the server's list of guild members who can be hired for an expedition, together with an
 * integer result code. The two fields pass through the binary packer in a fixed order and through
 * a comma-separated text form. The ID flag used when packing must match the one used when
 * unpacking.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 远征可雇用的公会成员
    /// </summary>
    public class M2C_PvELoadGuildMember : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public int iResult = 0;

        /// <summary>
        /// 成员列表
        /// </summary>
        public MemberObj[] cMemberObjs = new MemberObj[0];

        public M2C_PvELoadGuildMember()
        {
            ID = ProtocolID.M2C_PvELoadGuildMember;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// If packID is true, the ID comes first as a u32, and DefaultUnpack must then be
			// called with unpackID true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_int32(iResult);//结果
			// The cast is an array reference conversion, not a copy. It routes the typed array to
			// the ProtocolBase[] overload of PackArray.
			packer.PackArray((ProtocolBase[])cMemberObjs);//成员列表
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
			// UnpackMembers reads the result first and then the member array, the same order
			// PackMembers writes them.
			UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			iResult = Unpacker.Get_int32();//结果
			// Builds a MemberObj array from the packed data, matching the array PackMembers wrote.
			cMemberObjs = Unpacker.GetArray_ProtocolBase<MemberObj>();//成员列表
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
			// The result is written in hex, so 16 becomes "10,".
			formatString += iResult.ToString("x") + ",";//结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])cMemberObjs) + ",";//成员列表
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// When p begins with '{', the base block is parsed and then skipped up to and
			// including its closing "},". Otherwise parsing begins directly at the result.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseInt(ref p, ref iResult))//结果
				return false;
			
			// Fails the whole parse if the member array text cannot be read.
			if (!ProtocolBase.ParseArray<MemberObj>(ref p, out cMemberObjs))//成员列表
				return false;
			
            return true;
        }
    }
}
