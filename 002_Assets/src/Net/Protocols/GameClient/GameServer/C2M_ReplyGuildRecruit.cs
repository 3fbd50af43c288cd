/*
 * Holds the reply to an application to join a guild, made of a reply-type byte and the applicant's
 * 64-bit role ID, and converts it to and from bytes and text; each method handles the byte before
 * the ID.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求回复入团申请
    /// </summary>
    public class C2M_ReplyGuildRecruit : ProtocolBase
    {
        /// <summary>
        /// 回复类型(1同意、0拒绝)
        /// </summary>
        public byte cReplyType = 0;

        /// <summary>
        /// 申请者角色ID
        /// </summary>
        public Int64 lAskerAID = 0;

        public C2M_ReplyGuildRecruit()
        {
            // cReplyType starts at 0, so an object sent without setting it carries a reject.
            ID = ProtocolID.C2M_ReplyGuildRecruit;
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
			// Any byte value is packed as it is; nothing here limits cReplyType to 0 or 1.
			packer.Pack_byte(cReplyType);//回复类型(1同意、0拒绝)
			packer.Pack_int64(lAskerAID);//申请者角色ID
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
            // Index after the ID shows where this message stopped in UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cReplyType = Unpacker.Get_byte();//回复类型(1同意、0拒绝)
			lAskerAID = Unpacker.Get_int64();//申请者角色ID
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
			// A reply of 1 for applicant 255 prints "1,ff,".
			formatString += cReplyType.ToString("x") + ",";//回复类型(1同意、0拒绝)
			formatString += lAskerAID.ToString("x") + ",";//申请者角色ID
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
			
				// If the base-class text fails to parse, false comes back before the reply type is
				// read.
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Text fields are consumed in packing order: reply type first, then applicant ID.
			if (!ProtocolBase.ParseByte(ref p, ref cReplyType))//回复类型(1同意、0拒绝)
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lAskerAID))//申请者角色ID
				return false;

            return true;
        }
    }
}
