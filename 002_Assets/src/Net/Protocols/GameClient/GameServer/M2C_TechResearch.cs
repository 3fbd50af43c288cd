/*
 * Carries the server's reply to a technology research request: a one-byte result in cType and the
 * researched tech record. The same two fields are packed, unpacked, printed and parsed in one
 * order, after the base class's fields. DefaultPack and DefaultUnpack can add or read a leading
 * 32-bit ID.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 科技研究返回
    /// </summary>
    public class M2C_TechResearch : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 研究的科技
        /// </summary>
        public DB_TECH_DATA TechData = new DB_TECH_DATA();

        public M2C_TechResearch()
        {
            // Fixes the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_TechResearch;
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
			// cType must follow the base fields and come before TechData, both here and in
			// UnpackMembers, or the bytes shift.
			base.PackMembers(ref packer);	
			packer.Pack_byte(cType);//结果
			packer.PackProtocolBase(TechData, false);//研究的科技
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			// Reads the ID only when the sender packed one; flags that don't match misalign cType
			// and TechData.
			if(unpackID){
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cType = Unpacker.Get_byte();//结果
			TechData = Unpacker.GetProtocolBase<DB_TECH_DATA>(false);//研究的科技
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
			// cType prints as bare hex, so 12 becomes "c,".
			formatString += cType.ToString("x") + ",";//结果
			// TechData is wrapped in braces. It must not be null, since ToString is called on it
			// directly; the field initializer gives it an instance.
			formatString += "{" + TechData.ToString() + "}" + ",";//研究的科技
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// Without a leading brace the base section is skipped. With one, the base parses its
			// part and the text up to the first "}," is discarded.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cType))//结果
				return false;
			
			// Reached only if cType parsed; on failure cType already holds its new value.
			if (!ProtocolBase.ParseProtocol<DB_TECH_DATA>(ref p, out TechData))//研究的科技
				return false;
			
            return true;
        }
    }
}
