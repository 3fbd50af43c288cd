/*
 * Holds one announcement: number, flag, start and end time, picture number, title, content and
 * link. The picture number is a short in memory but travels as a 32-bit int in both the byte and
 * the text forms, converted on each side. Packing, unpacking, printing and parsing all follow the
 * declared field order after the base members.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 公告数据
    /// </summary>
    public class DB_Announces_DATA : ProtocolBase
    {
        /// <summary>
        /// 公告编号
        /// </summary>
        public uint uID = 0;

        /// <summary>
        /// 标志
        /// </summary>
        public uint uFlag = 0;

        /// <summary>
        /// 开始时间
        /// </summary>
        public long lStartTime = 0;

        /// <summary>
        /// 结束时间
        /// </summary>
        public long lEndTime = 0;

        /// <summary>
        /// 图片编号(<0无图)
        /// </summary>
        public short wPicture = 0;

        /// <summary>
        /// 标题
        /// </summary>
        public string pTitle = string.Empty;

        /// <summary>
        /// 内容
        /// </summary>
        public string pContent = string.Empty;

        /// <summary>
        /// 链接
        /// </summary>
        public string pUrl = string.Empty;

        public DB_Announces_DATA()
        {
            // Fixes the tag that DefaultPack writes when packID is true.
            ID = ProtocolID.DB_Announces_DATA;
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
			packer.Pack_uint32(uID);//公告编号
			packer.Pack_uint32(uFlag);//标志
			packer.Pack_int64(lStartTime);//开始时间
			packer.Pack_int64(lEndTime);//结束时间
			// The short is widened to int for packing, so the read side must use Get_int32 and
			// narrow the value back.
			packer.Pack_int32((int)wPicture);//图片编号(<0无图)
			packer.Pack_string(pTitle);//标题
			packer.Pack_string(pContent);//内容
			packer.Pack_string(pUrl);//链接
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
			uID = Unpacker.Get_uint32();//公告编号
			uFlag = Unpacker.Get_uint32();//标志
			lStartTime = Unpacker.Get_int64();//开始时间
			lEndTime = Unpacker.Get_int64();//结束时间
			// Narrowing keeps the low 16 bits. Every value that was widened from a short, -32768
			// to 32767, comes back unchanged.
			wPicture = (short)Unpacker.Get_int32();//图片编号(<0无图)
			pTitle = Unpacker.Get_string();//标题
			pContent = Unpacker.Get_string();//内容
			pUrl = Unpacker.Get_string();//链接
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
			formatString += uID.ToString("x") + ",";//公告编号
			formatString += uFlag.ToString("x") + ",";//标志
			formatString += lStartTime.ToString("x") + ",";//开始时间
			formatString += lEndTime.ToString("x") + ",";//结束时间
			// The cast makes a negative number print as eight hex digits, so -1 gives "ffffffff"
			// rather than "ffff".
			formatString += ((int)wPicture).ToString("x") + ",";//图片编号(<0无图)
			// The three strings are appended as they are, each followed by a comma.
			formatString += pTitle + ",";//标题
			formatString += pContent + ",";//内容
			formatString += pUrl + ",";//链接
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
			
			if (!ProtocolBase.ParseUInt(ref p, ref uID))//公告编号
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uFlag))//标志
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lStartTime))//开始时间
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lEndTime))//结束时间
				return false;
			
			// ParseInt needs an int by reference, so a temporary is parsed. wPicture changes only
			// after that parse succeeds.
			int _wPicture = 0;
			if (!ProtocolBase.ParseInt(ref p, ref _wPicture))//图片编号(<0无图)
				return false;
			wPicture = (short)_wPicture;
			
			if (!ProtocolBase.ParseString(ref p, ref pTitle))//标题
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pContent))//内容
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref pUrl))//链接
				return false;
			
            return true;
        }
    }
}
