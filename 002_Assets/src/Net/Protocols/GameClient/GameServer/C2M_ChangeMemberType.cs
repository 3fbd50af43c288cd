/*
 * Encodes a request to change a member's type, made of a one-byte new type and a 64-bit member ID.
 * All four conversion methods handle the base fields first, followed by cNewType and then
 * lMemberAID.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求更改军团成员类型
    /// </summary>
    public class C2M_ChangeMemberType : ProtocolBase
    {
        /// <summary>
        /// 新的成员类型
        /// </summary>
        public byte cNewType = 0;

        /// <summary>
        /// 成员角色ID
        /// </summary>
        public Int64 lMemberAID = 0;

        /// <summary>
        /// Only sets ID; both fields keep their zero defaults until the caller assigns them or an
        /// unpack fills them.
        /// </summary>
        public C2M_ChangeMemberType()
        {
            ID = ProtocolID.C2M_ChangeMemberType;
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
			
            // Data receives the finished buffer, replacing whatever an earlier pack left there.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(cNewType);//新的成员类型
			packer.Pack_int64(lMemberAID);//成员角色ID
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
            // Taken after the base fields and both members are read, so it reflects every field
            // read above.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cNewType = Unpacker.Get_byte();//新的成员类型
			lMemberAID = Unpacker.Get_int64();//成员角色ID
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
			formatString += cNewType.ToString("x") + ",";//新的成员类型
			// The 64-bit ID is written in hex: 4096 becomes 1000, and -1 becomes ffffffffffffffff.
			formatString += lMemberAID.ToString("x") + ",";//成员角色ID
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
			
			// cNewType must parse before lMemberAID is attempted; a failure here returns false and
			// leaves lMemberAID untouched.
			if (!ProtocolBase.ParseByte(ref p, ref cNewType))//新的成员类型
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lMemberAID))//成员角色ID
				return false;

            return true;
        }
    }
}
