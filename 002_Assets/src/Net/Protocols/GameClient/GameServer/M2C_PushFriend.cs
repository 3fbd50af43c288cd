/*
 * Returns the outcome of a friend push: a result code, updated friend entries, resource data and
 * the stamina gained. The code is stored as a raw byte, and GetAndSetResult reads it as the RESULT
 * enum. The four fields follow the base members in one order in both the binary and the text
 * forms, and the scalars print in hex.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 推好友返回
    /// </summary>
    public class M2C_PushFriend : ProtocolBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public enum RESULT
        {
            /// <summary>
            /// These values are numbered implicitly from 0: RE_SUCCESS is 0, RE_OUTSUCCESS 1,
            /// RE_INVITEMAX 2 and RE_TARGETFRIENDMAX 3.
            /// </summary>
            RE_SUCCESS,
            RE_OUTSUCCESS,
            RE_INVITEMAX,
            RE_TARGETFRIENDMAX,
        }

        /// <summary>
        /// 返回结果
        /// </summary>
        public byte cResult = 0;

        /// <summary>
        /// 更新的好友数据
        /// </summary>
        public CLIENT_FRIEND_DATA[] FriendData = new CLIENT_FRIEND_DATA[0];

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData aAccResData = new M2C_AccResData();

        /// <summary>
        /// 获得的体力
        /// </summary>
        public int nAPadd = 0;

        /// <summary>
        /// 返回结果
        /// </summary>
        public RESULT GetAndSetResult
        {
            // This property has only a getter and casts cResult directly, so 2 gives RE_INVITEMAX.
            // A byte above 3 still casts without error, to an unnamed RESULT value.
            get { return (RESULT)cResult; }
        }

        public M2C_PushFriend()
        {
            ID = ProtocolID.M2C_PushFriend;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID is written only when packID is true.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// The result byte comes first, so a reader can know the outcome before decoding the
			// friend list.
			packer.Pack_byte(cResult);//返回结果
			packer.PackArray((ProtocolBase[])FriendData);//更新的好友数据
			// The false flag matches the one used when reading aAccResData.
			packer.PackProtocolBase(aAccResData, false);//资源数据
			packer.Pack_int32(nAPadd);//获得的体力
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
            // UnpackedIndex records where decoding stopped.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cResult = Unpacker.Get_byte();//返回结果
			FriendData = Unpacker.GetArray_ProtocolBase<CLIENT_FRIEND_DATA>();//更新的好友数据
			aAccResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
			nAPadd = Unpacker.Get_int32();//获得的体力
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
			// cResult and nAPadd print in hex, so an nAPadd of 20 appears as "14,".
			formatString += cResult.ToString("x") + ",";//返回结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])FriendData) + ",";//更新的好友数据
			formatString += "{" + aAccResData.ToString() + "}" + ",";//资源数据
			formatString += nAPadd.ToString("x") + ",";//获得的体力
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text returns true and changes no field.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Everything through the first "}," after the base group is skipped before the
				// result byte is parsed.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// cResult is parsed as a raw byte. GetAndSetResult then reads it as RESULT, with no
			// check that it is in range.
			if (!ProtocolBase.ParseByte(ref p, ref cResult))//返回结果
				return false;
			
			if (!ProtocolBase.ParseArray<CLIENT_FRIEND_DATA>(ref p, out FriendData))//更新的好友数据
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out aAccResData))//资源数据
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAPadd))//获得的体力
				return false;
			
            return true;
        }
    }
}
