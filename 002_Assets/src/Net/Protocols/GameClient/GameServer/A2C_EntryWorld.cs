/*
 * Holds the reply for entering the world: account and role ids, the map server IP and port, a
 * verify string and a list of marquee entries. DefaultPack and DefaultUnpack wrap PackMembers and
 * UnpackMembers, optionally writing or reading a leading 32-bit ID. The two member methods must
 * keep the same field order, with base members first. DefaultToString and DefaultParse produce and
 * read a comma-separated text form with numbers in hexadecimal.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 进入世界返回: 地图服务器地址与验证码
    /// </summary>
    public class A2C_EntryWorld : ProtocolBase
    {
        /// <summary>
        /// 帐号编号
        /// </summary>
        public long id = 0;

        /// <summary>
        /// 帐号令牌
        /// </summary>
        public string pAccount = string.Empty;

        /// <summary>
        /// ROLE ID
        /// </summary>
        public long login_id = 0;

        /// <summary>
        /// 地图服务器IP
        /// </summary>
        public string pIP = string.Empty;

        /// <summary>
        /// 地图服务器端口(0表示无法进入)
        /// </summary>
        public ushort wPort = 0;

        /// <summary>
        /// 验证码
        /// </summary>
        public string pVerify = string.Empty;

        /// <summary>
        /// 跑马灯
        /// </summary>
        public DB_MARQUEE_DATA[] m_Marquees = new DB_MARQUEE_DATA[0];

        public A2C_EntryWorld()
        {
            // Setting ID here means packing with packID true writes this message's code.
            ID = ProtocolID.A2C_EntryWorld;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID goes in front of all member bytes, so the reading side must pass a matching
			// unpackID.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_int64(id);//帐号编号
			packer.Pack_string(pAccount);//帐号令牌
			packer.Pack_int64(login_id);//ROLE ID
			packer.Pack_string(pIP);//地图服务器IP
			// The 16-bit port is widened to 32 bits on the wire, so it takes 4 bytes, and
			// UnpackMembers reads it back with Get_uint32.
			packer.Pack_uint32((uint)wPort);//地图服务器端口(0表示无法进入)
			packer.Pack_string(pVerify);//验证码
			// Marquees are written as an array of protocol objects, and GetArray_ProtocolBase
			// reads each element back without a per-element ID.
			packer.PackArray((ProtocolBase[])m_Marquees);//跑马灯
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
            // UnpackedIndex records how many bytes were consumed, counting the ID when it was
            // read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			id = Unpacker.Get_int64();//帐号编号
			pAccount = Unpacker.Get_string();//帐号令牌
			login_id = Unpacker.Get_int64();//ROLE ID
			pIP = Unpacker.Get_string();//地图服务器IP
			// The cast keeps only the low 16 bits; for example, 0x00011F90 becomes 0x1F90, which
			// is 8080.
			wPort = (ushort)Unpacker.Get_uint32();//地图服务器端口(0表示无法进入)
			pVerify = Unpacker.Get_string();//验证码
			m_Marquees = Unpacker.GetArray_ProtocolBase<DB_MARQUEE_DATA>();//跑马灯
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// The base part is wrapped in braces, and an empty base gives "{},"; numbers follow in
			// hexadecimal, so an id of 255 becomes "ff,".
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			formatString += id.ToString("x") + ",";//帐号编号
			formatString += pAccount + ",";//帐号令牌
			formatString += login_id.ToString("x") + ",";//ROLE ID
			formatString += pIP + ",";//地图服务器IP
			formatString += ((uint)wPort).ToString("x") + ",";//地图服务器端口(0表示无法进入)
			formatString += pVerify + ",";//验证码
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])m_Marquees) + ",";//跑马灯
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input counts as success and leaves every field unchanged.
			if (p == string.Empty)
				return true;
			// A leading brace marks the base part: it is stripped, handed to the base parser, and
			// the text is then cut after the first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseLong(ref p, ref id))//帐号编号
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pAccount))//帐号令牌
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//ROLE ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pIP))//地图服务器IP
				return false;
			
			// The port is parsed into a temporary uint because the helper takes a uint by ref, and
			// is then narrowed to 16 bits.
			uint _wPort = 0;
			if (!ProtocolBase.ParseUInt(ref p, ref _wPort))//地图服务器端口(0表示无法进入)
				return false;
			wPort = (ushort)_wPort;
			
			if (!ProtocolBase.ParseString(ref p, ref pVerify))//验证码
				return false;
			
			if (!ProtocolBase.ParseArray<DB_MARQUEE_DATA>(ref p, out m_Marquees))//跑马灯
				return false;
			
            return true;
        }
    }
}
