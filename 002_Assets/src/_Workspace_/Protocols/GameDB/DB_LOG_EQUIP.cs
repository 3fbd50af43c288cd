/*
 * Log record of three values: a 64-bit lAID, an unsigned 32-bit uXID and a 64-bit lLogTime. They
 * follow the base members in that order, both in binary through BinaryPacker and BinaryUnpacker
 * and in comma-separated hex text through DefaultToString and DefaultParse. DB_LOG_HERO has the
 * same field layout, so only the protocol ID set in the constructor tells the two apart.
 */
namespace TELRELIN.Network.Protocols.GameDB
{
    public class DB_LOG_EQUIP : ProtocolBase
    {
        public long lAID;
        public uint uXID; 
        public long lLogTime;

        public DB_LOG_EQUIP()
        {
            // When packID is true, DefaultPack writes this ID first.
            ID = ProtocolID.DB_LOG_EQUIP;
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

            packer.Pack_int64(lAID);
            // uXID is an unsigned 32-bit value, so it uses Pack_uint32, Get_uint32 and ParseUInt
            // rather than the signed variants.
            packer.Pack_uint32(uXID);
            packer.Pack_int64(lLogTime);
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

            lAID = Unpacker.Get_int64();
            uXID = Unpacker.Get_uint32();
            lLogTime = Unpacker.Get_int64();
        }

        //------------------------------------
        public override string DefaultToString()
        {
            string retStr = base.DefaultToString();
            if (retStr != string.Empty)
                retStr = "{" + retStr + "},";
            else
                retStr = "{},";

            // Example: lAID 16, uXID 10 and lLogTime 0 with an empty base text give "{},10,a,0,".
            retStr += lAID.ToString("x") + ",";
            retStr += uXID.ToString("x") + ",";
            retStr += lLogTime.ToString("x") + ",";
            return retStr;
        }

        //------------------------------------
        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success and leaves every field unchanged.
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

            if (!ParseLong(ref p, ref lAID))
                return false;

            if (!ParseUInt(ref p, ref uXID))
                return false;

            if (!ParseLong(ref p, ref lLogTime))
                return false;

            return true;
        }
    }
}
