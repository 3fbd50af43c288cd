/*
 * Payment request record. It holds a mode value nType, login_id, a client IP string, a shop data
 * ID, a count, a variable-length array of longs and four extra longs, which the field comments tie
 * to nType. PackMembers writes these in that order after the base members, and UnpackMembers and
 * DefaultParse read them back in the same order. In the text form, the IP string is written as it
 * is rather than in hex like the numbers.
 */
namespace TELRELIN.Network.Protocols.GameDB
{
    public class M2A_PayPoint : ProtocolBase
    {
        public int nType;         //非0时，则为搜索订单请求方式
        public long login_id;
        /// <summary>
        /// Packed with Pack_string and written as it is into the text form. A null value adds
        /// nothing in DefaultToString, because C# string concatenation treats null as empty.
        /// </summary>
        public string pClientIP;
        public uint uShopDataID;
        public int nCount;

	    /// <summary>
	    /// Starts empty rather than null. Unpacking and parsing replace it with another array.
	    /// </summary>
	    public long[]	lVarArray = new long[0];	//取决于nType区域
	    public long		lVar1;							//取决于nType区域
	    public long		lVar2;							//取决于nType区域
	    public long		lVar3;							//取决于nType区域
	    public long		lVar4;							//取决于nType区域

        public M2A_PayPoint()
        {
            ID = ProtocolID.M2A_PayPoint;
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID == true)
            {
                packer.PackU32((uint)ID);
            }

            this.PackMembers(ref packer);

            Data = packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int32(nType);
            packer.Pack_int64(login_id);
            packer.Pack_string(pClientIP);
            packer.Pack_uint32(uShopDataID);
            packer.Pack_int32(nCount);
            // The array sits between nCount and lVar1, so the reader must consume its whole
            // encoding before it reads lVar1.
            packer.PackArray(lVarArray);
            packer.Pack_int64(lVar1);
            packer.Pack_int64(lVar2);
            packer.Pack_int64(lVar3);
            packer.Pack_int64(lVar4);

        }

        //--------------------------------
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);

            if (unpackID == true)
            {
                ID = (ProtocolID)unpacker.GetU32();
            }
            this.UnpackMembers(ref unpacker);

            UnpackedIndex = unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            nType = Unpacker.Get_int32();
            login_id = Unpacker.Get_int64();
            pClientIP = Unpacker.Get_string();
            uShopDataID = Unpacker.Get_uint32();
            nCount = Unpacker.Get_int32();
            // Reads the long array written by PackArray above. Changing the element type on only
            // one side shifts the four values that follow.
            lVarArray = Unpacker.GetArray_int64();
            lVar1 = Unpacker.Get_int64();
            lVar2 = Unpacker.Get_int64();
            lVar3 = Unpacker.Get_int64();
            lVar4 = Unpacker.Get_int64();
          
        }

        //------------------------------------
        public override string DefaultToString()
        {
            string retStr = base.DefaultToString();
            if (retStr != string.Empty)
                retStr = "{" + retStr + "},";
            else
                retStr = "{},";

            // Example: nType 0, login_id 100, pClientIP "x", uShopDataID 20 and nCount 1 give
            // "0,64,x,14,1," before the array text.
            retStr += nType.ToString("x") + ",";
            retStr += login_id.ToString("x") + ",";
            retStr += pClientIP + ",";
            retStr += uShopDataID.ToString("x") + ",";
            retStr += nCount.ToString("x") + ",";

            retStr += ArrayToString(lVarArray) + ",";
            retStr += lVar1.ToString("x") + ",";
            retStr += lVar2.ToString("x") + ",";
            retStr += lVar3.ToString("x") + ",";
            retStr += lVar4.ToString("x") + ",";

            return retStr;
        }

        //------------------------------------
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;

            if (p[0] == '{')
            {
                p = p.Substring(1);
                if (!base.DefaultParse(ref p))
                    return false;

                int indexEnd = p.IndexOf("},");
                if (indexEnd >= 0)
                {
                    p = p.Substring(indexEnd + 2);
                }
            }

            if (!ParseInt(ref p, ref nType))
                return false;

            if (!ParseLong(ref p, ref login_id))
                return false;

            // Reads the IP text at the position where DefaultToString wrote it without hex
            // encoding.
            if (!ParseString(ref p, ref pClientIP))
                return false;

            if (!ParseUInt(ref p, ref uShopDataID))
                return false;

            if (!ParseInt(ref p, ref nCount))
                return false;


            // Uses the long[] overload of ParseArray, which assigns lVarArray through out before
            // it returns.
            if (!ParseArray(ref p, out lVarArray))
                return false;

            if (!ParseLong(ref p, ref lVar1))
                return false;

            if (!ParseLong(ref p, ref lVar2))
                return false;

            if (!ParseLong(ref p, ref lVar3))
                return false;

            if (!ParseLong(ref p, ref lVar4))
                return false;

            return true;
        }
    }
}
