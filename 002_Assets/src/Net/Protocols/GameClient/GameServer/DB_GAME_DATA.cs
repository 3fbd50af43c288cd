/*
 * Defines one bit value for a player's 64-bit flag word, and a message type with no fields of its
 * own. Packing, unpacking, text output and parsing therefore handle only the optional type ID and
 * whatever the base class contributes.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 游戏数据标志
    /// </summary>
    public class DB_GAME_DATA : ProtocolBase
    {
        /// <summary>
        /// 玩家标志位(M2C_SelfData.lFlag), 第63位: 已领首充礼包
        /// </summary>
        public enum FLAGS : long
        {
            /// <summary>
            /// 1L &lt;&lt; 62 is bit index 62, which is the 63rd bit counting from 1, with value
            /// 0x4000000000000000. Test it with (flags &amp; (long)FLAGS._63_FIRST_CHARGE_GIFT) !=
            /// 0.
            /// </summary>
            _63_FIRST_CHARGE_GIFT = 1L << 62,
        }

        public DB_GAME_DATA()
        {
            ID = ProtocolID.DB_GAME_DATA;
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
			// With an empty base string the whole text form is just "{},".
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
			
            // A string that does not start with a brace is accepted unchanged, since there are no
            // fields to read.
            return true;
        }
    }
}
