/*
 * Holds the server's list of randomly picked friends and a byte that names which screen to open.
 * The binary and text routines handle RandomFriends and then cOpenWhat, after the base fields.
 * GetAndSetOpenWhat exposes the byte as the OPEN_WHAT enum nested in C2M_GetRandomFriend.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 随机好友
    /// </summary>
    public class M2C_GetRandomFriend : ProtocolBase
    {
        /// <summary>
        /// 随机好友
        /// </summary>
        public CLIENT_FRIEND_DATA[] RandomFriends = new CLIENT_FRIEND_DATA[0];

        /// <summary>
        /// 打开的界面
        /// </summary>
        public byte cOpenWhat = 0;

        /// <summary>
        /// 打开的界面
        /// </summary>
        public C2M_GetRandomFriend.OPEN_WHAT GetAndSetOpenWhat
        {
            // This is a plain cast, so a byte with no named enum member still comes through as
            // that number; there is no setter, so writes must go to cOpenWhat.
            get { return (C2M_GetRandomFriend.OPEN_WHAT)cOpenWhat; }
        }

        public M2C_GetRandomFriend()
        {
            ID = ProtocolID.M2C_GetRandomFriend;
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
			packer.PackArray((ProtocolBase[])RandomFriends);//随机好友
			// The screen value is packed as a single byte, which limits it to 0 through 255.
			packer.Pack_byte(cOpenWhat);//打开的界面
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
            // Marks where reading stopped, just past cOpenWhat.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			RandomFriends = Unpacker.GetArray_ProtocolBase<CLIENT_FRIEND_DATA>();//随机好友
			// Read after the array, matching the order in PackMembers.
			cOpenWhat = Unpacker.Get_byte();//打开的界面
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
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])RandomFriends) + ",";//随机好友
			// Written as hex, so screen 12 becomes "c,".
			formatString += cOpenWhat.ToString("x") + ",";//打开的界面
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and leaves both fields unchanged.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Moves p past the first "}," so the array parse begins at the RandomFriends text.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseArray<CLIENT_FRIEND_DATA>(ref p, out RandomFriends))//随机好友
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cOpenWhat))//打开的界面
				return false;
			
            return true;
        }
    }
}
