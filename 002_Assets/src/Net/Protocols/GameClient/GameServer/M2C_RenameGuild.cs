/*
 * Carries the server's reply to renaming a guild: a result byte and the new guild name.
 * PackMembers writes the byte and then the string, and UnpackMembers reads them in the same order.
 * DefaultToString and DefaultParse give a comma-separated text form of the same two fields. The
 * optional leading protocol ID must be used the same way on both ends.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 公会改名返回
    /// </summary>
    public class M2C_RenameGuild : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte result = 0;

        /// <summary>
        /// 新公会名
        /// </summary>
        public string name = string.Empty;

        public M2C_RenameGuild()
        {
            ID = ProtocolID.M2C_RenameGuild;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// With packID true, the ID is written first as a u32, and DefaultUnpack then needs
			// unpackID true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(result);//结果
			// The name follows the result byte. UnpackMembers reads the byte first and the string
			// second.
			packer.Pack_string(name);//新公会名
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
            // Records where reading stopped after the name string.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			result = Unpacker.Get_byte();//结果
			name = Unpacker.Get_string();//新公会名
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
			// The result is written in hex, so 1 appears as "1," and 255 as "ff,".
			formatString += result.ToString("x") + ",";//结果
			// The name is appended as raw text with no quoting or escaping.
			formatString += name + ",";//新公会名
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading '{' triggers base parsing and a skip past the first "},". Otherwise the
			// result byte is read straight away.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref result))//结果
				return false;
			
			// The name is read after the result byte, matching the write order.
			if (!ProtocolBase.ParseString(ref p, ref name))//新公会名
				return false;
			
            return true;
        }
    }
}
