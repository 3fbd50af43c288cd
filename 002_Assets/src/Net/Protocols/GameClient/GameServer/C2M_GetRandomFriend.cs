/*
 * Holds a request whose only field is a byte saying which screen to open once the reply arrives,
 * and converts it to and from bytes and text. OPEN_WHAT names the byte values, and the set-only
 * property stores an enum value into cOpenWhat. The pack, unpack, print and parse methods all
 * handle that single byte after the base-class fields.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求随机好友
    /// </summary>
    public class C2M_GetRandomFriend : ProtocolBase
    {
        /// <summary>
        /// 返回后打开的界面
        /// </summary>
        public enum OPEN_WHAT : byte
        {
            OW_FOR_SOCIAL_WND = 1,            //社交界面的查找好友
            /// <summary>
            /// FRIENDS is an alias with the same value 1 as OW_FOR_SOCIAL_WND, so both pick the
            /// same screen and the wire cannot tell them apart.
            /// </summary>
            FRIENDS = OW_FOR_SOCIAL_WND,            //好友界面(同社交界面)
        }

        /// <summary>
        /// 打开界面类型
        /// </summary>
        public OPEN_WHAT GetAndSetOpenWhat
        {
            // There is no getter, so reading the choice back means reading cOpenWhat; the cast
            // keeps the value because OPEN_WHAT is byte-based.
            set { cOpenWhat = (byte)value; }
        }

        /// <summary>
        /// 打开界面类型(OPEN_WHAT)
        /// </summary>
        public byte cOpenWhat = 0;

        public C2M_GetRandomFriend()
        {
            ID = ProtocolID.C2M_GetRandomFriend;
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
			packer.Pack_byte(cOpenWhat);//打开界面类型(OPEN_WHAT)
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
			cOpenWhat = Unpacker.Get_byte();//打开界面类型(OPEN_WHAT)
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
			// A value of 1 prints as "1,"; larger bytes print as hex, so 10 becomes "a,".
			formatString += cOpenWhat.ToString("x") + ",";//打开界面类型(OPEN_WHAT)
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
			
			if (!ProtocolBase.ParseByte(ref p, ref cOpenWhat))//打开界面类型(OPEN_WHAT)
				return false;

            return true;
        }
    }
}
