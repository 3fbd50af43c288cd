/*
 * Holds the server's reply to redeeming a serial number: a result byte, the id of the item
 * granted, and an event name. After the base fields, these three values are packed, unpacked,
 * printed and parsed in that order. The binary form can start with an optional protocol ID.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 兑换序号返回
    /// </summary>
    public class M2C_GetVitem : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte cSendVitemCardnoResult = 0;

        /// <summary>
        /// 获得的道具
        /// </summary>
        public uint uVitemID = 0;

        /// <summary>
        /// 活动名
        /// </summary>
        public string pEventName = string.Empty;

        public M2C_GetVitem()
        {
            // Sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_GetVitem;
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
			// The result byte, item id and event name go on the wire in this order, and
			// UnpackMembers reads them back the same way.
			packer.Pack_byte(cSendVitemCardnoResult);//结果
			// uVitemID is unsigned 32-bit, so it ranges from 0 to 4294967295.
			packer.Pack_uint32(uVitemID);//获得的道具
			packer.Pack_string(pEventName);//活动名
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
            // Records where reading stopped, just past pEventName.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cSendVitemCardnoResult = Unpacker.Get_byte();//结果
			uVitemID = Unpacker.Get_uint32();//获得的道具
			pEventName = Unpacker.Get_string();//活动名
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
			formatString += cSendVitemCardnoResult.ToString("x") + ",";//结果
			// Written as hex, so item id 4096 becomes "1000,".
			formatString += uVitemID.ToString("x") + ",";//获得的道具
			// The event name is appended as plain text.
			formatString += pEventName + ",";//活动名
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and leaves all three fields unchanged.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Skips past the first "}," that closes the base part.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseByte(ref p, ref cSendVitemCardnoResult))//结果
				return false;
			
			// ParseUInt receives the hex form written for uVitemID.
			if (!ProtocolBase.ParseUInt(ref p, ref uVitemID))//获得的道具
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pEventName))//活动名
				return false;
			
            return true;
        }
    }
}
