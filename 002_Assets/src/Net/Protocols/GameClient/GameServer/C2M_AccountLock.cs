/*
 * Holds a binding request of one type byte and one ID string, packed to bytes and unpacked in that
 * order after the base class fields. DefaultParse reads back the text form produced by
 * DefaultToString: the base part in braces, then each field followed by a comma.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求绑定账号
    /// </summary>
    public class C2M_AccountLock : ProtocolBase
    {
        /// <summary>
        /// 绑定类型
        /// </summary>
        public byte cLockType = 0;

        /// <summary>
        /// 绑定ID
        /// </summary>
        public string pLockID = string.Empty;

        public C2M_AccountLock()
        {
            ID = ProtocolID.C2M_AccountLock;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// When packID is false the buffer starts directly with the member fields, so the
			// reader must call DefaultUnpack with unpackID false as well.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(cLockType);//绑定类型
			packer.Pack_string(pLockID);//绑定ID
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
			cLockType = Unpacker.Get_byte();//绑定类型
			pLockID = Unpacker.Get_string();//绑定ID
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
			// cLockType is written in hex, so a type of 10 appears as a; pLockID goes in
			// unchanged, giving "{},a,abc," for an empty base and ID abc.
			formatString += cLockType.ToString("x") + ",";//绑定类型
			formatString += pLockID + ",";//绑定ID
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// Only input that begins with a brace is handed to the base parser; otherwise the
			// first token is taken as cLockType directly.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cLockType))//绑定类型
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pLockID))//绑定ID
				return false;

            return true;
        }
    }
}
