/*
 * Sends hero collection updates to the client: an array of hero log records and an array of plain
 * uint picture IDs. Both arrays are packed, unpacked, printed and parsed in the same order, after
 * the base class's fields. The records go through the ProtocolBase array routines, and the IDs use
 * the uint overloads. DefaultPack and DefaultUnpack can add or read a leading 32-bit ID.
 */
using System;
using TELRELIN.Util;
using TELRELIN.Network.Protocols.GameDB;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 武将图鉴更新
    /// </summary>
    public class M2C_UpdateLogHeros : ProtocolBase
    {
        /// <summary>
        /// 武将图鉴
        /// </summary>
        public DB_LOG_HERO[] LogHeros = new DB_LOG_HERO[0];

        /// <summary>
        /// 武将图鉴图片
        /// </summary>
        public uint[] uHeroPicIDs = new uint[0];

        public M2C_UpdateLogHeros()
        {
            // Gives new instances the ID that DefaultPack writes when asked to.
            ID = ProtocolID.M2C_UpdateLogHeros;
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
			packer.PackArray((ProtocolBase[])LogHeros);//武将图鉴
			// The uint array uses the numeric PackArray overload, which GetArray_uint32 matches on
			// the unpacking side.
			packer.PackArray(uHeroPicIDs);//武将图鉴图片
		}

		/// <summary>
		/// 数据解包
		/// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            
			// Must agree with the packID flag the sender used, or both arrays are read from
			// shifted offsets.
			if(unpackID){
				ID = (ProtocolID)Unpacker.GetU32();
			}
			UnpackMembers(ref Unpacker);
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			LogHeros = Unpacker.GetArray_ProtocolBase<DB_LOG_HERO>();//武将图鉴
			uHeroPicIDs = Unpacker.GetArray_uint32();//武将图鉴图片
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
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])LogHeros) + ",";//武将图鉴
			// Uses the uint overload of ArrayToString, not the ProtocolBase one on the line above.
			formatString += ProtocolBase.ArrayToString(uHeroPicIDs) + ",";//武将图鉴图片
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves both arrays unchanged.
			if (p == string.Empty)
				return true;
			// With a leading brace, the base parses its section and the text up to the first "},"
			// is dropped; otherwise parsing begins at LogHeros.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseArray<DB_LOG_HERO>(ref p, out LogHeros))//武将图鉴
				return false;
			
			// There is no type argument here: the uint[] out parameter selects the numeric
			// ParseArray.
			if (!ProtocolBase.ParseArray(ref p, out uHeroPicIDs))//武将图鉴图片
				return false;
			
            return true;
        }
    }
}
