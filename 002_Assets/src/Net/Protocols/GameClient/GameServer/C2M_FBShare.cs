/*
 * Holds a share record made of a share type byte, a 64-bit value and a result type byte. It moves
 * this record between objects, byte buffers and comma-separated text. All four conversion methods
 * use the same order: base fields, cShareType, lValue, cFBType.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求记录Facebook分享
    /// </summary>
    public class C2M_FBShare : ProtocolBase
    {
        /// <summary>
        /// 分享类型
        /// </summary>
        public byte cShareType = 0;

        /// <summary>
        /// 分享内容值
        /// </summary>
        public Int64 lValue = 0;

        /// <summary>
        /// 分享结果类型
        /// </summary>
        public byte cFBType = 0;

        /// <summary>
        /// Sets the protocol ID; the three fields start at zero.
        /// </summary>
        public C2M_FBShare()
        {
            ID = ProtocolID.C2M_FBShare;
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
			// Two single bytes surround an 8-byte value, so swapping cShareType and cFBType would
			// not shift lValue, but the two types would trade places.
			packer.Pack_byte(cShareType);//分享类型
			packer.Pack_int64(lValue);//分享内容值
			packer.Pack_byte(cFBType);//分享结果类型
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
            // Stored once all fields are read, so it covers the base part and all three members.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cShareType = Unpacker.Get_byte();//分享类型
			lValue = Unpacker.Get_int64();//分享内容值
			cFBType = Unpacker.Get_byte();//分享结果类型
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
			formatString += cShareType.ToString("x") + ",";//分享类型
			// lValue is written in hex, so 100 becomes 64; anyone reading the text must not take
			// it as decimal.
			formatString += lValue.ToString("x") + ",";//分享内容值
			formatString += cFBType.ToString("x") + ",";//分享结果类型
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
			
			// Each field is parsed only if the one before it succeeded; the first failure returns
			// false.
			if (!ProtocolBase.ParseByte(ref p, ref cShareType))//分享类型
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lValue))//分享内容值
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cFBType))//分享结果类型
				return false;

            return true;
        }
    }
}
