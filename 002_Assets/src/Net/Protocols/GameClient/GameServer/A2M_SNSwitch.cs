/*
 * Defines a 64-bit set of system switch flags and a message that has no fields of its own. Packing
 * writes only the optional ID and the base members, and unpacking reads the same back. The text
 * form holds only the base part in braces.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 系统开关通知
    /// </summary>
    public class A2M_SNSwitch : ProtocolBase
    {
        /// <summary>
        /// 系统开关位(M2C_SNSwitch.lSystemSwitch)
        /// </summary>
        public enum SYSTEM_SWITCH_FLAG : long
        {
            /// <summary>
            /// Each member is a separate single bit from 0 to 33, so flags combine with | and are
            /// tested with &amp;; for example, ACTIVITY_MONTH_LOGIN | CUSTOMER_SERVICE is 0x9.
            /// </summary>
            ACTIVITY_MONTH_LOGIN = 1L << 0,
            _1_GET_VITEM = 1L << 1,
            COUNT_TREATMENT_SPACE_SPEED = 1L << 2,
            CUSTOMER_SERVICE = 1L << 3,
            ssf_select_map_04 = 1L << 4,
            CUSTOM_SMILETIPS = 1L << 5,
            _6_CHARGE_TYPE = 1L << 6,
            _7_VIPCHARGE = 1L << 7,
            EF_SWITCH_BUY_POINT_SHOP = 1L << 8,
            EF_SWITCH_PVE = 1L << 9,
            FreeAPChange = 1L << 10,
            GACHA_TOOL_ENABLED_FLAG = 1L << 11,
            HERO_VOICE = 1L << 12,
            _13_CAMPAIGN_AP_TAKE = 1L << 13,
            KJ_SWITCH_CHARM_SHOP = 1L << 14,
            KJ_SWITCH_PVPSHOP = 1L << 15,
            _16_INVITE_FRIEND = 1L << 16,
            _17_SHOPPING_CASH = 1L << 17,
            MAP_WND_NEW_ENABLED_FLAG = 1L << 18,
            MONTHCARD = 1L << 19,
            NEW_REVIEW_SYSTEM = 1L << 20,
            PAYMENT_LIST = 1L << 21,
            POINT_BUY = 1L << 22,
            REVIEW = 1L << 23,
            SHARP_WEAPONS_OPEN = 1L << 24,
            SNSWITCH_REMINDER = 1L << 25,
            SSF_NOSTORE = 1L << 26,
            SSF_PLAYSHAKE = 1L << 27,
            SYSTEM_FLAG_CURRENCY = 1L << 28,
            SYSTEM_SWITCH_FLAG_VIP = 1L << 29,
            SYS_SW_SENDING_ABE = 1L << 30,
            TakeAP = 1L << 31,
            /// <summary>
            /// From bit 32 on, values no longer fit in 32 bits, which is why the enum is based on
            /// long; VIP is 0x100000000.
            /// </summary>
            VIP = 1L << 32,
            ssf_gift_buy = 1L << 33,
        }

        public A2M_SNSwitch()
        {
            ID = ProtocolID.A2M_SNSwitch;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// Only the ID and the base members are written, since this class adds no fields.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			// No fields beyond the base, so nothing else is written here.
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
            // The consumed byte count here comes only from the ID and the base members.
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
			// The result is only the base part in braces followed by a comma.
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
			
            // With no fields of its own, parsing succeeds once the base part has been skipped.
            return true;
        }
    }
}
