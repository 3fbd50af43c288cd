/*
 * Holds one quest record (identifier, step byte, completion count and acceptance time) and
 * converts it both ways between binary and comma-separated text. Each direction handles the base
 * class's members first, then these four fields in one fixed order. So PackMembers, UnpackMembers,
 * DefaultToString and DefaultParse must all change together when a field is added.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 任务数据
    /// </summary>
    public class DB_QUEST_DATA : ProtocolBase
    {
        /// <summary>
        /// 任务编号
        /// </summary>
        public uint uQuestID = 0;

        /// <summary>
        /// 任务阶段
        /// </summary>
        public byte cStep = 0;

        /// <summary>
        /// 完成数1
        /// </summary>
        public uint uFinCnt1 = 0;

        /// <summary>
        /// 接受时间
        /// </summary>
        public long lAccept = 0;

        public DB_QUEST_DATA()
        {
            ID = ProtocolID.DB_QUEST_DATA;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// With packID true, the type ID goes first as an unsigned 32-bit value, the same width
			// that DefaultUnpack reads back with GetU32.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			base.PackMembers(ref packer);	
			packer.Pack_uint32(uQuestID);//任务编号
			packer.Pack_byte(cStep);//任务阶段
			packer.Pack_uint32(uFinCnt1);//完成数1
			packer.Pack_int64(lAccept);//接受时间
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
			// The widths must match PackMembers: uint32, byte, uint32, int64. Reading cStep as
			// anything wider would shift uFinCnt1 and lAccept.
			uQuestID = Unpacker.Get_uint32();//任务编号
			cStep = Unpacker.Get_byte();//任务阶段
			uFinCnt1 = Unpacker.Get_uint32();//完成数1
			lAccept = Unpacker.Get_int64();//接受时间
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
			formatString += uQuestID.ToString("x") + ",";//任务编号
			formatString += cStep.ToString("x") + ",";//任务阶段
			formatString += uFinCnt1.ToString("x") + ",";//完成数1
			// Example: quest 100, step 2, count 15 and time 0 after an empty base give
			// "{},64,2,f,0,".
			formatString += lAccept.ToString("x") + ",";//接受时间
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			if (p == string.Empty)
				return true;
			// When the text has no leading brace, the base parser is skipped entirely and uQuestID
			// is read from the first token.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			if (!ProtocolBase.ParseUInt(ref p, ref uQuestID))//任务编号
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cStep))//任务阶段
				return false;
			
			if (!ProtocolBase.ParseUInt(ref p, ref uFinCnt1))//完成数1
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lAccept))//接受时间
				return false;
			
            // True is returned only after all four fields have parsed, or at once for empty input.
            return true;
        }
    }
}
