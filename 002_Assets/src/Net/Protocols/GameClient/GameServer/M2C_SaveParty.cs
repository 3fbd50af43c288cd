/*
 * Carries the reply to a party-save request: an array of DB_PARTY records and a one-byte result
 * type. The records are passed as a ProtocolBase array on output and rebuilt as DB_PARTY on input.
 * Pack, unpack, text output and parse all take LogParty, then cType, after the base members.
 */
using System;
using TELRELIN.Util;
using TELRELIN.Network.Protocols.GameDB;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求保存队伍返回
    /// </summary>
    public class M2C_SaveParty : ProtocolBase
    {
        /// <summary>
        /// 已保存队伍
        /// </summary>
        public DB_PARTY[] LogParty = null;

        /// <summary>
        /// 返回值类型
        /// </summary>
        public byte cType = 0;

        public M2C_SaveParty()
        {
            // The ID set here is what DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_SaveParty;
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
			// Casting DB_PARTY[] to ProtocolBase[] is an array reference conversion, not a copy,
			// and passes the records as nested protocol objects; a null LogParty stays null
			// through the cast.
			packer.PackArray((ProtocolBase[])LogParty);//已保存队伍
			packer.Pack_byte(cType);//返回值类型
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
            // Keeps the unpacker's Index after cType, the last field read.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// The type argument tells the unpacker to rebuild each element as DB_PARTY, matching
			// the records packed through the ProtocolBase[] cast.
			LogParty = Unpacker.GetArray_ProtocolBase<DB_PARTY>();//已保存队伍
			cType = Unpacker.Get_byte();//返回值类型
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
			// The same reference cast lets the records print through the ProtocolBase array form.
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])LogParty) + ",";//已保存队伍
			formatString += cType.ToString("x") + ",";//返回值类型
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// A leading brace opens the base section, which is parsed and then skipped through the
			// first "},".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// ParseArray<DB_PARTY> returns the records through out, so LogParty is always
			// reassigned by this call.
			if (!ProtocolBase.ParseArray<DB_PARTY>(ref p, out LogParty))//已保存队伍
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cType))//返回值类型
				return false;

            return true;
        }
    }
}
