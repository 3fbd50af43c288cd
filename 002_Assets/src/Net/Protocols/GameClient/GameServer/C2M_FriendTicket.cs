/*
 * Carries a cost type byte and a 64-bit invite ID, with methods to pack them into a byte buffer,
 * read them back, and write or parse a comma-separated text line. All of these methods use the
 * same order: base fields, then cCostType, then lInviteID.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求使用好友券
    /// </summary>
    public class C2M_FriendTicket : ProtocolBase
    {
        /// <summary>
        /// 花费类型
        /// </summary>
        public byte cCostType = 0;

        /// <summary>
        /// 好友邀请ID
        /// </summary>
        public Int64 lInviteID = 0;

        public C2M_FriendTicket()
        {
            ID = ProtocolID.C2M_FriendTicket;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// When packID is true, the protocol ID is written before the base fields, so the
			// buffer begins with it.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(cCostType);//花费类型
			packer.Pack_int64(lInviteID);//好友邀请ID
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
			// Members are read only after the optional ID, so the buffer layout must match the
			// unpackID choice.
			UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cCostType = Unpacker.Get_byte();//花费类型
			lInviteID = Unpacker.Get_int64();//好友邀请ID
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
			formatString += cCostType.ToString("x") + ",";//花费类型
			// For example, cCostType 1 and lInviteID 31 give "{},1,1f," when the base part is
			// empty.
			formatString += lInviteID.ToString("x") + ",";//好友邀请ID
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
			
			// Any leading brace group has already been skipped by this point, so the first token
			// here is the cost type.
			if (!ProtocolBase.ParseByte(ref p, ref cCostType))//花费类型
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lInviteID))//好友邀请ID
				return false;

            return true;
        }
    }
}
