/*
 * Carries the server's reply to answering a guild application: a result byte and a list of guild
 * members. The two fields move in a fixed order through the binary packer and unpacker, and
 * through a comma-separated text form that DefaultToString writes and DefaultParse reads.
 * DefaultPack and DefaultUnpack can add a leading protocol ID, so both ends must set that flag
 * alike.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 回复公会申请返回
    /// </summary>
    public class M2C_ReplyGuildRecruit : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte aResult = 0;

        /// <summary>
        /// 成员列表
        /// </summary>
        public MemberObj[] memberObjs = new MemberObj[0];

        public M2C_ReplyGuildRecruit()
        {
            ID = ProtocolID.M2C_ReplyGuildRecruit;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// When packID is true, the ID goes first, and the reader must pass unpackID true to
			// skip it correctly.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The result byte is written before the member array, and UnpackMembers follows the
			// same order.
			packer.Pack_byte(aResult);//结果
			// The cast is an array reference conversion, so the members are not copied.
			packer.PackArray((ProtocolBase[])memberObjs);//成员列表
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
            // Saves the position after the member array, the end of this message's data.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			aResult = Unpacker.Get_byte();//结果
			// Builds a new MemberObj array from the data, replacing the old reference.
			memberObjs = Unpacker.GetArray_ProtocolBase<MemberObj>();//成员列表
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
			// The result is written in hex, so 10 appears as "a,".
			formatString += aResult.ToString("x") + ",";//结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])memberObjs) + ",";//成员列表
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A '{' prefix means a base block to parse and then skip through its closing "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref aResult))//结果
				return false;
			
			// A bad member array makes the parse return false, even though aResult has already
			// been updated.
			if (!ProtocolBase.ParseArray<MemberObj>(ref p, out memberObjs))//成员列表
				return false;
			
            return true;
        }
    }
}
