/*
 * Stores a stage identifier and a one-byte rating, and moves them between binary form and text.
 * Both forms place them after the base class's members.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 关卡数据
    /// </summary>
    public class DB_MAP_DATA : ProtocolBase
    {
        /// <summary>
        /// 关卡编号
        /// </summary>
        public uint uMapID = 0;

        /// <summary>
        /// 评价
        /// </summary>
        public byte cRate = 0;

        public DB_MAP_DATA()
        {
            ID = ProtocolID.DB_MAP_DATA;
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
			
            // When packID is false, Data starts directly with the base members and the two fields,
            // with no type ID in front.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_uint32(uMapID);//关卡编号
			packer.Pack_byte(cRate);//评价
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
			uMapID = Unpacker.Get_uint32();//关卡编号
			// Reading a uint32 and then a byte matches Pack_uint32 and then Pack_byte in
			// PackMembers. Swapping the pair would misread both values.
			cRate = Unpacker.Get_byte();//评价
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
			formatString += uMapID.ToString("x") + ",";//关卡编号
			// Example: stage 4096 and rating 3 after an empty base give "{},1000,3,".
			formatString += cRate.ToString("x") + ",";//评价
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// The brace test looks only at the first character of p.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// The helpers are called as ParseUInt and then ParseByte, the same types and order in
			// which DefaultToString writes the fields.
			if (!ProtocolBase.ParseUInt(ref p, ref uMapID))//关卡编号
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cRate))//评价
				return false;
			
            return true;
        }
    }
}
