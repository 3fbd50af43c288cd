/*
 * Holds a request for one mail's content, named by a 64-bit mail ID, and converts it to and from a
 * binary buffer and text; every method handles the base-class fields first and then lID.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求邮件内容
    /// </summary>
    public class C2M_LoadMailData : ProtocolBase
    {
        /// <summary>
        /// 邮件ID
        /// </summary>
        public Int64 lID = 0;

        public C2M_LoadMailData()
        {
            ID = ProtocolID.C2M_LoadMailData;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            // A fresh packer per call means Data is replaced, not appended to, each time
            // DefaultPack runs.
            BinaryPacker packer = new BinaryPacker();
			
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			// lID is the only field of this class, written as a signed 64-bit value.
			packer.Pack_int64(lID);//邮件ID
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
			lID = Unpacker.Get_int64();//邮件ID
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
			// Printed in hex, so a mail ID of 4096 becomes "1000,".
			formatString += lID.ToString("x") + ",";//邮件ID
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// Text made by DefaultToString always starts with '{', so the base group is present
			// when the input came from it.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseLong(ref p, ref lID))//邮件ID
				return false;

            return true;
        }
    }
}
