/*
 * Reply to a BSGame order request, carrying a success flag, a product string and an order number,
 * and converting them to and from a binary buffer and a comma-separated text form. The pack and
 * unpack methods write and read the base class fields first and then these three fields in one
 * fixed order; DefaultToString and DefaultParse use that order too.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// BSGame下单返回
    /// </summary>
    public class M2C_BSGameBilling : ProtocolBase
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool result = false;

        /// <summary>
        /// 商品
        /// </summary>
        public string iabSku = string.Empty;

        /// <summary>
        /// 订单号
        /// </summary>
        public string out_trade_no = string.Empty;

        /// <summary>
        /// Sets the ID that DefaultPack writes when packID is true.
        /// </summary>
        public M2C_BSGameBilling()
        {
            ID = ProtocolID.M2C_BSGameBilling;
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
			// The flag is written before the two strings, and UnpackMembers must read it first for
			// the strings to line up.
			packer.Pack_boolean(result);//是否成功
			packer.Pack_string(iabSku);//商品
			packer.Pack_string(out_trade_no);//订单号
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
            // Records the unpacker's Index after the last field.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			result = Unpacker.Get_boolean();//是否成功
			iabSku = Unpacker.Get_string();//商品
			out_trade_no = Unpacker.Get_string();//订单号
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
			// result is printed as "1," or "0,", so ParseBool below reads it back from that form.
			formatString += result == true ? "1," : "0,";//是否成功
			formatString += iabSku + ",";//商品
			formatString += out_trade_no + ",";//订单号
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// Empty input is accepted and leaves the fields unchanged.
			if (p == string.Empty)
				return true;
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				// Skips everything up to and including the first "}," after the base class part
				// has been parsed.
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// The first field that fails to parse ends the method with false.
			if (!ProtocolBase.ParseBool(ref p, ref result))//是否成功
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref iabSku))//商品
				return false;
			
			if (!ProtocolBase.ParseString(ref p, ref out_trade_no))//订单号
				return false;
			
            return true;
        }
    }
}
