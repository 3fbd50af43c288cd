/*
 * Holds the server's reply to an in-app purchase: a success flag, purchase tokens still waiting
 * for confirmation, point data, and accumulated recharge points. After the base fields, these four
 * values are packed, unpacked, printed and parsed in the same order. pToken is a string array, so
 * it uses PackArray without the ProtocolBase cast, GetArray_string, ArrayToString on string[], and
 * ParseArray without a type argument.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 储值返回
    /// </summary>
    public class M2C_InAppBilling : ProtocolBase
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool bSuccess = false;

        /// <summary>
        /// 待确认的购买令牌
        /// </summary>
        public string[] pToken = new string[0];

        /// <summary>
        /// 点数
        /// </summary>
        public M2C_PointsData pointsData = new M2C_PointsData();

        /// <summary>
        /// 累计充值点数
        /// </summary>
        public int nAccPoints = 0;

        public M2C_InAppBilling()
        {
            // Sets the ID that DefaultPack writes when packID is true.
            ID = ProtocolID.M2C_InAppBilling;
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
			// The flag comes first on the wire, and UnpackMembers reads it back with Get_boolean.
			packer.Pack_boolean(bSuccess);//是否成功
			// No ProtocolBase cast here, because the elements are plain strings.
			packer.PackArray(pToken);//待确认的购买令牌
			packer.PackProtocolBase(pointsData, false);//点数
			packer.Pack_int32(nAccPoints);//累计充值点数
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
            // Records where reading stopped, just past nAccPoints.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			bSuccess = Unpacker.Get_boolean();//是否成功
			// Replaces pToken with whatever GetArray_string returns.
			pToken = Unpacker.GetArray_string();//待确认的购买令牌
			pointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数
			nAccPoints = Unpacker.Get_int32();//累计充值点数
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
			// The flag prints as "1," or "0," rather than as hex or True/False.
			formatString += bSuccess == true ? "1," : "0,";//是否成功
			formatString += ProtocolBase.ArrayToString(pToken) + ",";//待确认的购买令牌
			formatString += "{" + pointsData.ToString() + "}" + ",";//点数
			// Written as hex, so 500 becomes "1f4,".
			formatString += nAccPoints.ToString("x") + ",";//累计充值点数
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
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// ParseBool receives the "1" or "0" text written for bSuccess.
			if (!ProtocolBase.ParseBool(ref p, ref bSuccess))//是否成功
				return false;
			
			// The string-array form of ParseArray reads the text produced by
			// ArrayToString(pToken).
			if (!ProtocolBase.ParseArray(ref p, out pToken))//待确认的购买令牌
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out pointsData))//点数
				return false;
			
			if (!ProtocolBase.ParseInt(ref p, ref nAccPoints))//累计充值点数
				return false;
			
            return true;
        }
    }
}
