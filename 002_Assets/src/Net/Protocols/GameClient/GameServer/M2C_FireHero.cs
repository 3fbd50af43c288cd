/*
 * Carries the server's reply to dismissing a hero, which holds only a resource-data snapshot after
 * the base members. It writes this to a binary buffer and to a brace-delimited text line, and
 * reads both back. The pack, unpack, format and parse steps all follow the same single-field
 * order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 解雇武将返回
    /// </summary>
    public class M2C_FireHero : ProtocolBase
    {
        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData aAccResData = new M2C_AccResData();

        public M2C_FireHero()
        {
            ID = ProtocolID.M2C_FireHero;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			if(packID)
    	       packer.PackU32((uint)ID);
               
			// Base members are written first inside PackMembers, so the ID, when written, comes
			// before them.
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.PackProtocolBase(aAccResData, false);//资源数据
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
			// Replaces the default instance built at construction with the one just read.
			aAccResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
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
			// The braces mark where the nested object's text begins and ends.
			formatString += "{" + aAccResData.ToString() + "}" + ",";//资源数据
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
			
			// This uses out, so the parse call itself reassigns aAccResData.
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out aAccResData))//资源数据
				return false;
			
            return true;
        }
    }
}
