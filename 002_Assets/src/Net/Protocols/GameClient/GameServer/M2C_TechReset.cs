/*
 * Carries the server's reply to a technology reset: a one-byte result, the party records and
 * resource data. The same three fields are written and read in one fixed order, after the base
 * class's fields. This holds in binary through PackMembers and UnpackMembers, and in text through
 * DefaultToString and DefaultParse. DefaultPack and DefaultUnpack add or skip a leading 32-bit ID
 * according to their flag, and the two flags must agree.
 */
using System;
using TELRELIN.Util;
using TELRELIN.Network.Protocols.GameDB;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 科技重置返回
    /// </summary>
    public class M2C_TechReset : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte cType = 0;

        /// <summary>
        /// 队伍
        /// </summary>
        public DB_PARTY[] parties = new DB_PARTY[0];

        /// <summary>
        /// 资源数据
        /// </summary>
        public M2C_AccResData accResData = new M2C_AccResData();

        public M2C_TechReset()
        {
            // Gives each new instance the ID that DefaultPack writes.
            ID = ProtocolID.M2C_TechReset;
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
			packer.Pack_byte(cType);//结果
			// The party array sits between cType and accResData, and UnpackMembers reads it at
			// that same position.
			packer.PackArray((ProtocolBase[])parties);//队伍
			packer.PackProtocolBase(accResData, false);//资源数据
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			if(unpackID){
				// Reads the ID only if unpackID is set, matching a buffer packed with packID true.
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            // Keeps the unpacker's final position in UnpackedIndex.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			cType = Unpacker.Get_byte();//结果
			parties = Unpacker.GetArray_ProtocolBase<DB_PARTY>();//队伍
			accResData = Unpacker.GetProtocolBase<M2C_AccResData>(false);//资源数据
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
			// cType is written as bare hex, so 15 becomes "f,".
			formatString += cType.ToString("x") + ",";//结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])parties) + ",";//队伍
			// accResData starts as a new instance, so this direct ToString call does not hit null
			// on a default-built message.
			formatString += "{" + accResData.ToString() + "}" + ",";//资源数据
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string is treated as success and changes nothing.
			if (p == string.Empty)
				return true;
			// A leading brace marks a base section: the base parses it, then the text up to the
			// first "}," is skipped.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Parsing stops and returns false at the first field that fails; fields parsed before
			// it keep their new values.
			if (!ProtocolBase.ParseByte(ref p, ref cType))//结果
				return false;
			
			if (!ProtocolBase.ParseArray<DB_PARTY>(ref p, out parties))//队伍
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_AccResData>(ref p, out accResData))//资源数据
				return false;
			
            return true;
        }
    }
}
