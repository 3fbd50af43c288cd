/*
 * Carries a result byte and the guild technology records after the base members. The two are
 * packed and unpacked in binary, and formatted and parsed as text, always with the result first
 * and the array second.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 公会科技数据
    /// </summary>
    public class M2C_GetGuildTechDBData : ProtocolBase
    {
        /// <summary>
        /// 结果
        /// </summary>
        public byte result = 0;

        /// <summary>
        /// 公会科技
        /// </summary>
        public DB_TECH_GUILD_DATA[] GTechDBData = new DB_TECH_GUILD_DATA[0];

        public M2C_GetGuildTechDBData()
        {
            // The constructor fixes ID, which DefaultPack writes first when packID is true.
            ID = ProtocolID.M2C_GetGuildTechDBData;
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
			
            // Each call rebuilds Data from the current field values.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_byte(result);//结果
			// The field starts as an empty array rather than null.
			packer.PackArray((ProtocolBase[])GTechDBData);//公会科技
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
			result = Unpacker.Get_byte();//结果
			// Read after result, to match the write order in PackMembers.
			GTechDBData = Unpacker.GetArray_ProtocolBase<DB_TECH_GUILD_DATA>();//公会科技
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
			// result appears in hex, so a value of 0 prints as "0".
			formatString += result.ToString("x") + ",";//结果
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])GTechDBData) + ",";//公会科技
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
			
			// result is taken by ref and the array by out, so once parsing reaches the array,
			// ParseArray always reassigns that field.
			if (!ProtocolBase.ParseByte(ref p, ref result))//结果
				return false;
			
			if (!ProtocolBase.ParseArray<DB_TECH_GUILD_DATA>(ref p, out GTechDBData))//公会科技
				return false;
			
            // Reached only when both fields have parsed.
            return true;
        }
    }
}
