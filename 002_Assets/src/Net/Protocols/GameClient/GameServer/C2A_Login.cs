/*
 * Carries the login request fields and converts them to a byte buffer and back, and to and from a
 * comma-separated text line. DefaultPack can write the protocol ID first, then calls PackMembers,
 * which writes the base class fields and then nine fields in a fixed order, and stores the result
 * in Data. DefaultUnpack mirrors this through UnpackMembers and then records the reader's Index in
 * UnpackedIndex. DefaultToString and DefaultParse share the same field order, so a new field must
 * go into all four methods at the same position.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求登录账号服务器
    /// </summary>
    public class C2A_Login : ProtocolBase
    {
        /// <summary>
        /// 登录返回动作类型(A2C_Login.uAct)
        /// </summary>
        public enum TYPE : byte
        {
            /// <summary>
            /// Values start at 1, so an action byte of 0 matches none of these members.
            /// </summary>
            RenewNow = 1,            //需要更新客户端
            Maintain = 2,            //服务器维护中
            ChangeAccount = 3,            //请更换账号
        }

        /// <summary>
        /// 客户端版本
        /// </summary>
        public uint uVersion = 0;

        /// <summary>
        /// 账号
        /// </summary>
        public string pAccount = string.Empty;

        /// <summary>
        /// 时间
        /// </summary>
        public string pTime = string.Empty;

        /// <summary>
        /// 票据
        /// </summary>
        public string pTicket = string.Empty;

        /// <summary>
        /// 子集
        /// </summary>
        public byte cSubSet = 0;

        /// <summary>
        /// 角色ID
        /// </summary>
        public Int64 login_id = 0;

        /// <summary>
        /// 验证码
        /// </summary>
        public string pVerify = string.Empty;

        /// <summary>
        /// 是否重连
        /// </summary>
        public bool bReconnect = false;

        /// <summary>
        /// 手机账号
        /// </summary>
        public string pMobileAccount = string.Empty;

        /// <summary>
        /// Fixes ID for a new instance; DefaultUnpack with unpackID set replaces it with the value
        /// read from the data.
        /// </summary>
        public C2A_Login()
        {
            ID = ProtocolID.C2A_Login;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// packID must match the unpackID flag the reader passes to DefaultUnpack; otherwise
			// every field after the ID is read from the wrong offset.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			// Base fields go first, and UnpackMembers reads them first too, so the two methods
			// must keep the same sequence.
			base.PackMembers(ref packer);	
			packer.Pack_uint32(uVersion);//客户端版本
			packer.Pack_string(pAccount);//账号
			packer.Pack_string(pTime);//时间
			packer.Pack_string(pTicket);//票据
			packer.Pack_byte(cSubSet);//子集
			packer.Pack_int64(login_id);//角色ID
			packer.Pack_string(pVerify);//验证码
			packer.Pack_boolean(bReconnect);//是否重连
			packer.Pack_string(pMobileAccount);//手机账号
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
			uVersion = Unpacker.Get_uint32();//客户端版本
			pAccount = Unpacker.Get_string();//账号
			pTime = Unpacker.Get_string();//时间
			pTicket = Unpacker.Get_string();//票据
			cSubSet = Unpacker.Get_byte();//子集
			login_id = Unpacker.Get_int64();//角色ID
			pVerify = Unpacker.Get_string();//验证码
			bReconnect = Unpacker.Get_boolean();//是否重连
			pMobileAccount = Unpacker.Get_string();//手机账号
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// A non-empty base string is wrapped as {base},; an empty one still yields {}, so the
			// text always opens with a brace group.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// Numbers go out as lowercase hex with no prefix, so uVersion 300 becomes 12c; strings
			// are written unchanged.
			formatString += uVersion.ToString("x") + ",";//客户端版本
			formatString += pAccount + ",";//账号
			formatString += pTime + ",";//时间
			formatString += pTicket + ",";//票据
			formatString += cSubSet.ToString("x") + ",";//子集
			formatString += login_id.ToString("x") + ",";//角色ID
			formatString += pVerify + ",";//验证码
			// The flag is written as 1 or 0 rather than True or False.
			formatString += (bReconnect == true ? "1" : "0") + ",";//是否重连
			formatString += pMobileAccount + ",";//手机账号
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty input counts as success and leaves every field at its current value.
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
			
			// Fields are parsed in the order DefaultToString writes them. The first failing call
			// returns false, and fields parsed before it keep their new values while later ones
			// are not touched.
			if (!ProtocolBase.ParseUInt(ref p, ref uVersion))//客户端版本
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pAccount))//账号
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pTime))//时间
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pTicket))//票据
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cSubSet))//子集
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//角色ID
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pVerify))//验证码
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref bReconnect))//是否重连
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pMobileAccount))//手机账号
				return false;

            return true;
        }
    }
}
