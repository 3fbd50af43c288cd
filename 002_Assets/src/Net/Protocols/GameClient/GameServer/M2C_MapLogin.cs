/*
 * Holds the server's reply to a map-server login: a success flag, announcements, player data,
 * daily and weekly first-login flags, a sub-setting byte, two gift lists and a 64-bit system
 * switch value. PackMembers and UnpackMembers must visit these fields in one order after the base
 * members, and DefaultToString and DefaultParse use the same order for a comma-separated text
 * form. The text form mixes encodings: booleans become "1" or "0", the byte and the long become
 * lowercase hex, and the nested player data sits in braces.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 地图服务器登录返回
    /// </summary>
    public class M2C_MapLogin : ProtocolBase
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool is_succeeded = false;

        /// <summary>
        /// 系统公告
        /// </summary>
        public DB_Announces_DATA[] pAnnounce = new DB_Announces_DATA[0];

        /// <summary>
        /// 玩家数据
        /// </summary>
        public M2C_SelfData SelfData = new M2C_SelfData();

        /// <summary>
        /// 是否今日首次登录
        /// </summary>
        public bool is_daily_first = false;

        /// <summary>
        /// 是否本周首次登录
        /// </summary>
        public bool is_weekly_first = false;

        /// <summary>
        /// 子设定
        /// </summary>
        public byte cSubSet = 0;

        /// <summary>
        /// 累计充值礼包
        /// </summary>
        public AccChargeGift[] accChargeGifts = new AccChargeGift[0];

        /// <summary>
        /// 累计消费礼包
        /// </summary>
        public ShoppingCharge[] accShoppingChargeGifts = new ShoppingCharge[0];

        /// <summary>
        /// 系统开关
        /// </summary>
        public long lSystemSwitch = 0;

        public M2C_MapLogin()
        {
            ID = ProtocolID.M2C_MapLogin;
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
			// Fixed-size scalars are mixed in with variable-length arrays and a nested object. A
			// reader can therefore reach lSystemSwitch only by decoding every field before it, in
			// order.
			packer.Pack_boolean(is_succeeded);//是否成功
			packer.PackArray((ProtocolBase[])pAnnounce);//系统公告
			// The same false flag is used in UnpackMembers, so the nested M2C_SelfData has the
			// same layout on both sides.
			packer.PackProtocolBase(SelfData, false);//玩家数据
			packer.Pack_boolean(is_daily_first);//是否今日首次登录
			packer.Pack_boolean(is_weekly_first);//是否本周首次登录
			packer.Pack_byte(cSubSet);//子设定
			packer.PackArray((ProtocolBase[])accChargeGifts);//累计充值礼包
			packer.PackArray((ProtocolBase[])accShoppingChargeGifts);//累计消费礼包
			packer.Pack_int64(lSystemSwitch);//系统开关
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
            // UnpackedIndex marks where decoding stopped within UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			// Reads must follow PackMembers exactly; reading the byte before the booleans, for
			// example, would shift every later field.
			is_succeeded = Unpacker.Get_boolean();//是否成功
			pAnnounce = Unpacker.GetArray_ProtocolBase<DB_Announces_DATA>();//系统公告
			SelfData = Unpacker.GetProtocolBase<M2C_SelfData>(false);//玩家数据
			is_daily_first = Unpacker.Get_boolean();//是否今日首次登录
			is_weekly_first = Unpacker.Get_boolean();//是否本周首次登录
			cSubSet = Unpacker.Get_byte();//子设定
			accChargeGifts = Unpacker.GetArray_ProtocolBase<AccChargeGift>();//累计充值礼包
			accShoppingChargeGifts = Unpacker.GetArray_ProtocolBase<ShoppingCharge>();//累计消费礼包
			lSystemSwitch = Unpacker.Get_int64();//系统开关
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
			// Booleans print as "1," or "0,", not as "True" or "False".
			formatString += is_succeeded == true ? "1," : "0,";//是否成功
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])pAnnounce) + ",";//系统公告
			formatString += "{" + SelfData.ToString() + "}" + ",";//玩家数据
			formatString += is_daily_first == true ? "1," : "0,";//是否今日首次登录
			formatString += is_weekly_first == true ? "1," : "0,";//是否本周首次登录
			// Hex is printed without a prefix; a cSubSet of 10 prints "a,".
			formatString += cSubSet.ToString("x") + ",";//子设定
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])accChargeGifts) + ",";//累计充值礼包
			formatString += ProtocolBase.ArrayToString((ProtocolBase[])accShoppingChargeGifts) + ",";//累计消费礼包
			// lSystemSwitch 255 prints "ff,". A negative value prints in two's-complement hex, so
			// -1 gives "ffffffffffffffff,".
			formatString += lSystemSwitch.ToString("x") + ",";//系统开关
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty text counts as success and changes no field.
			if (p == string.Empty)
				return true;
			// The braced base group is handed to the base parser, and the text through the first
			// "}," is then skipped.
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Scalars use the ref parsers and arrays and nested objects use the out parsers. The
			// order matches DefaultToString, and a failure stops parsing at that field.
			if (!ProtocolBase.ParseBool(ref p, ref is_succeeded))//是否成功
				return false;
			
			if (!ProtocolBase.ParseArray<DB_Announces_DATA>(ref p, out pAnnounce))//系统公告
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_SelfData>(ref p, out SelfData))//玩家数据
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref is_daily_first))//是否今日首次登录
				return false;
			
			if (!ProtocolBase.ParseBool(ref p, ref is_weekly_first))//是否本周首次登录
				return false;
			
			if (!ProtocolBase.ParseByte(ref p, ref cSubSet))//子设定
				return false;
			
			if (!ProtocolBase.ParseArray<AccChargeGift>(ref p, out accChargeGifts))//累计充值礼包
				return false;
			
			if (!ProtocolBase.ParseArray<ShoppingCharge>(ref p, out accShoppingChargeGifts))//累计消费礼包
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref lSystemSwitch))//系统开关
				return false;
			
            return true;
        }
    }
}
