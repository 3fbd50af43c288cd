/*
 * Holds a request carrying a list of event IDs and a device ID, and moves it between a binary
 * buffer and a comma-separated text form. DefaultPack and DefaultUnpack wrap PackMembers and
 * UnpackMembers, which write and read the base-class fields first and then this class's two fields
 * in one fixed order. DefaultToString and DefaultParse keep that same order in text, so each pair
 * has to be changed together.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求领取活动虚宝
    /// </summary>
    public class C2M_GetEventVitem : ProtocolBase
    {
        /// <summary>
        /// 活动ID列表
        /// </summary>
        public uint[] uBKEventID = null;

        /// <summary>
        /// 设备ID
        /// </summary>
        public string uDeviceID = string.Empty;

        public C2M_GetEventVitem()
        {
            // Setting ID here means DefaultPack with packID true writes this request's protocol
            // number ahead of the members.
            ID = ProtocolID.C2M_GetEventVitem;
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
			packer.PackArray(uBKEventID);//活动ID列表
			packer.Pack_string(uDeviceID);//设备ID
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				// The ID is read only when unpackID is true, so the flag has to match the packID
				// used to build the buffer; otherwise every member is read from the wrong
				// position.
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Index is where the reader stopped, which tells the caller how much of UnpackData
            // this message used.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			uBKEventID = Unpacker.GetArray_uint32();//活动ID列表
			uDeviceID = Unpacker.Get_string();//设备ID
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
			formatString += ProtocolBase.ArrayToString(uBKEventID) + ",";//活动ID列表
			formatString += uDeviceID + ",";//设备ID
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
			
			if (!ProtocolBase.ParseArray(ref p, out uBKEventID))//活动ID列表
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref uDeviceID))//设备ID
				return false;

            return true;
        }
    }
}
