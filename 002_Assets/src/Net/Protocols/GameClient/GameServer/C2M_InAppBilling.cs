/*
 * Holds a request to verify in-app purchases, converting it to and from bytes and text. The
 * request is made of a role ID plus two string lists, one of purchase data and one of signatures.
 * Packing writes the base fields, then the 64-bit ID, then pJson, then pSignature. Unpacking and
 * parsing read them in that same order and replace both arrays with the results.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 请求验证应用内储值
    /// </summary>
    public class C2M_InAppBilling : ProtocolBase
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public Int64 login_id = 0;

        /// <summary>
        /// 购买数据列表
        /// </summary>
        public string[] pJson = null;

        /// <summary>
        /// 签名列表
        /// </summary>
        public string[] pSignature = null;

        public C2M_InAppBilling()
        {
            ID = ProtocolID.C2M_InAppBilling;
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
			packer.Pack_int64(login_id);//角色ID
			// pJson and pSignature are packed as two separate arrays, one after the other; nothing
			// in this class compares their lengths.
			packer.PackArray(pJson);//购买数据列表
			packer.PackArray(pSignature);//签名列表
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
			login_id = Unpacker.Get_int64();//角色ID
			pJson = Unpacker.GetArray_string();//购买数据列表
			pSignature = Unpacker.GetArray_string();//签名列表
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
			// login_id prints in hex, so 255 becomes "ff,"; the arrays follow in the form
			// ProtocolBase.ArrayToString gives them.
			formatString += login_id.ToString("x") + ",";//角色ID
			formatString += ProtocolBase.ArrayToString(pJson) + ",";//购买数据列表
			formatString += ProtocolBase.ArrayToString(pSignature) + ",";//签名列表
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
			
			// Parsing stops with false at the first field that fails, and the fields after it keep
			// their old values.
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//角色ID
				return false;
			
			// Because ParseArray uses out, pJson is replaced on every call that reaches this line,
			// even when that call returns false.
			if (!ProtocolBase.ParseArray(ref p, out pJson))//购买数据列表
				return false;
			
			if (!ProtocolBase.ParseArray(ref p, out pSignature))//签名列表
				return false;

            return true;
        }
    }
}
