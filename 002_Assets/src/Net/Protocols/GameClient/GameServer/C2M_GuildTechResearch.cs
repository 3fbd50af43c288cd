/*
 * Holds a request to put a number of items into a guild technology named by a tech ID, and moves
 * it between a binary buffer and text. PackMembers and UnpackMembers both handle the item count
 * (signed 32-bit) before the tech ID (unsigned 32-bit). The text form keeps that order too.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求投资军团科技
    /// </summary>
    public class C2M_GuildTechResearch : ProtocolBase
    {
        /// <summary>
        /// 投资物品数量
        /// </summary>
        public int nItemCount = 0;

        /// <summary>
        /// 科技ID
        /// </summary>
        public uint uTechID = 0;

        public C2M_GuildTechResearch()
        {
            ID = ProtocolID.C2M_GuildTechResearch;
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
			// Base fields come first; swapping the two fields here without doing the same in
			// UnpackMembers would make a reader take the count as the tech ID.
			base.PackMembers(ref packer);	
			packer.Pack_int32(nItemCount);//投资物品数量
			packer.Pack_uint32(uTechID);//科技ID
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
			nItemCount = Unpacker.Get_int32();//投资物品数量
			uTechID = Unpacker.Get_uint32();//科技ID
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
			// Both numbers are printed in hex; for example, count 12 and tech 4096 give "c,1000,".
			formatString += nItemCount.ToString("x") + ",";//投资物品数量
			formatString += uTechID.ToString("x") + ",";//科技ID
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
			
				// A failure in the base-class text stops parsing with false before any of this
				// class's fields change.
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are taken from the front of p one at a time, so nItemCount has to be parsed
			// before uTechID.
			if (!ProtocolBase.ParseInt(ref p, ref nItemCount))//投资物品数量
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uTechID))//科技ID
				return false;

            return true;
        }
    }
}
