/*
 * Holds one draw-card list entry, a hero number and a sort value, and converts it between a binary
 * buffer and a comma-separated text form. DefaultPack and DefaultUnpack wrap PackMembers and
 * UnpackMembers, which handle the base class fields first, then uHeroID, then nSort, so the write
 * and read orders must stay identical. DefaultToString and DefaultParse follow the same field
 * order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 抽卡列表项
    /// </summary>
    public class DrawCardInfo : ProtocolBase
    {
        /// <summary>
        /// 武将编号
        /// </summary>
        public uint uHeroID = 0;

        /// <summary>
        /// 排序
        /// </summary>
        public int nSort = 0;

        /// <summary>
        /// Sets ID, which DefaultPack writes as a leading U32 only when packID is true.
        /// </summary>
        public DrawCardInfo()
        {
            ID = ProtocolID.DrawCardInfo;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			if(packID)
    	       packer.PackU32((uint)ID);
               
			// Members come after the optional ID, so the reader must pass the same flag as
			// unpackID or every field is read from the wrong offset.
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_uint32(uHeroID);//武将编号
			packer.Pack_int32(nSort);//排序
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
			uHeroID = Unpacker.Get_uint32();//武将编号
			nSort = Unpacker.Get_int32();//排序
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
			// Numbers are written as lowercase hex with no prefix, for example uHeroID 255 gives
			// "ff,".
			formatString += uHeroID.ToString("x") + ",";//武将编号
			formatString += nSort.ToString("x") + ",";//排序
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string is accepted as success and leaves every field as it was.
			if (p == string.Empty)
				return true;
			// A leading '{' marks the base class part: the brace is dropped, the base parses, and
			// everything through the first "}," is skipped, so if the base leaves "},ff,2," then
			// "ff,2," remains for the fields below.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are read in DefaultToString order; the first failure returns false, with
			// earlier fields already overwritten.
			if (!ProtocolBase.ParseUInt(ref p, ref uHeroID))//武将编号
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nSort))//排序
				return false;
			
            return true;
        }
    }
}
