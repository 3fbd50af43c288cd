/*
 * Carries a point-payment request as a fixed sequence of fields: a type code, a ulong channel ID,
 * a role ID, a nested M2C_PointsData, an int64 array and four int64 values. DefaultPack and
 * DefaultUnpack wrap PackMembers and UnpackMembers with an optional leading protocol ID. Those two
 * must write and read the same fields in the same order, after the base class's own members.
 * DefaultToString and DefaultParse form the matching text path: base text inside braces first,
 * then each field followed by a comma, in the binary order.
 */
using System;
using TELRELIN.Util;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 支付点数请求
    /// </summary>
    public class A2M_PayPoint : ProtocolBase
    {
        /// <summary>
        /// 请求类型
        /// </summary>
        public int nType;//类型
        /// <summary>
        /// 通道ID
        /// </summary>
        public ulong endpoint_id;//通道ID
        /// <summary>
        ///  角色ID
        /// </summary>
        public long login_id;//RoleID
        /// <summary>
        /// 点数数据
        /// </summary>
        public M2C_PointsData pointsData;//点数数据
        /// <summary>
        /// 附加数据1
        /// </summary>
        public long lVar1;
        /// <summary>
        /// 附加数据2
        /// </summary>
        public long lVar2;
        /// <summary>
        /// 附加数据3
        /// </summary>
        public long lVar3;
        /// <summary>
        /// 附加数据4
        /// </summary>
        public long lVar4;
        /// <summary>
        /// 附加数据数组
        /// </summary>
        public long[] lVarArray = new long[0] {};

        public A2M_PayPoint()
        {
            // The ID set here is what DefaultPack writes when packID is true, so each instance
            // packs as an A2M_PayPoint message unless ID is changed afterwards.
            ID = ProtocolID.A2M_PayPoint;
        }

		/// <summary>
		/// 数据打包
		/// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
			
			// The ID goes out as a 32-bit value ahead of the members; DefaultUnpack must be called
			// with unpackID set the same way, or every field is read shifted by those bytes.
			if(packID)
    	       packer.PackU32((uint)ID);
               
			PackMembers(ref packer);
			
            // Data is replaced with the newly packed buffer on each call, so packing again after
            // changing a field gives a fresh result.
            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
		{
			// Base members come first on the wire and UnpackMembers reads them first too, so this
			// call must stay at the top of both methods.
			base.PackMembers(ref packer);	
			packer.Pack_int32(nType);//类型
			packer.Pack_uint64(endpoint_id);//通道ID
			packer.Pack_int64(login_id);//RoleID
			packer.PackProtocolBase(pointsData, false);//点数数据
			// lVarArray is packed before lVar1 to lVar4 even though it is declared after them; the
			// wire order is set here, not by declaration order, and UnpackMembers, DefaultToString
			// and DefaultParse all follow it.
			packer.PackArray(lVarArray);
			packer.Pack_int64(lVar1);
			packer.Pack_int64(lVar2);
			packer.Pack_int64(lVar3);
			packer.Pack_int64(lVar4);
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
            // UnpackedIndex keeps the unpacker's Index after the last field, which marks where
            // this message's data stops inside UnpackData.
            UnpackedIndex = Unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
		{
			base.UnpackMembers(ref Unpacker);
			nType = Unpacker.Get_int32();//类型
			endpoint_id = Unpacker.Get_uint64();//通道ID
			login_id = Unpacker.Get_int64();//RoleID
			pointsData = Unpacker.GetProtocolBase<M2C_PointsData>(false);//点数数据
			lVarArray = Unpacker.GetArray_int64();
			lVar1 = Unpacker.Get_int64();
			lVar2 = Unpacker.Get_int64();
			lVar3 = Unpacker.Get_int64();
			lVar4 = Unpacker.Get_int64();
		}

		/// <summary>
		/// 自动生成的ToString
		/// </summary>
        public override string DefaultToString()
        {
			string formatString = base.DefaultToString();
			// Either branch yields a braced prefix, "{}," when the base text is empty, so the text
			// opens with a base section that DefaultParse can skip.
			if(formatString != string.Empty)
				formatString = "{" + formatString + "},";
			else
				formatString = "{},";
			// Numbers are written in lowercase hexadecimal: nType 255 becomes "ff," and a login_id
			// of -1 becomes "ffffffffffffffff,".
			formatString += nType.ToString("x") + ",";//类型
			formatString += endpoint_id.ToString("x") + ",";//通道ID
			formatString += login_id.ToString("x") + ",";//RoleID
			// pointsData.ToString() is called directly, so pointsData must be non-null before this
			// method runs.
			formatString += "{" + pointsData.ToString() + "}" + ",";//点数数据
			formatString += ProtocolBase.ArrayToString(lVarArray) + ",";
			formatString += lVar1.ToString("x") + ",";
			formatString += lVar2.ToString("x") + ",";
			formatString += lVar3.ToString("x") + ",";
			formatString += lVar4.ToString("x") + ",";
			return formatString;
        }

        /// <summary>
		/// 自动生成的Parse
		/// </summary>
        public override bool DefaultParse(ref string p)
        {
			// An empty string counts as success and leaves every field unchanged.
			if (p == string.Empty)
				return true;
			// A leading brace marks the base section; after the base parses, text through the
			// first "}," is dropped, so for "{},ff,..." with nothing taken by the base, p
			// continues at "ff,...".
			if(p[0] == '{') {
				p = p.Substring(1);
			
				if (!base.DefaultParse(ref p))
					return false;
				
				int endIndex = p.IndexOf("},");
				if(endIndex >= 0) 
					p = p.Substring(endIndex + 2);
			}
			
			// Fields are read in the order DefaultToString wrote them; the first failure returns
			// false at once, with earlier fields already overwritten and later ones untouched.
			if (!ProtocolBase.ParseInt(ref p, ref nType))//类型
				return false;
			
			if (!ProtocolBase.ParseULong(ref p, ref endpoint_id))//通道ID
				return false;
			
			if (!ProtocolBase.ParseLong(ref p, ref login_id))//RoleID
				return false;
			
			if (!ProtocolBase.ParseProtocol<M2C_PointsData>(ref p, out pointsData))//点数数据
				return false;
			if (!ProtocolBase.ParseArray(ref p, out lVarArray))
				return false;
			if (!ProtocolBase.ParseLong(ref p, ref lVar1))
				return false;
			if (!ProtocolBase.ParseLong(ref p, ref lVar2))
				return false;
			if (!ProtocolBase.ParseLong(ref p, ref lVar3))
				return false;
			if (!ProtocolBase.ParseLong(ref p, ref lVar4))
				return false;

            return true;
        }
    }
}
