/*
 * Party layout for one account: a count plus six member slots, four main and two sub, each holding
 * a 64-bit ID. The serialization methods handle lAID, cNum and the six slots in that fixed order
 * in both the binary and the text form. GetAndSetCopyFriendPos builds a new party from this one
 * and puts a friend's ID in the first empty slot, leaving the original object unchanged.
 */
namespace TELRELIN.Network.Protocols.GameDB
{
    public class DB_PARTY : ProtocolBase
    {
        public long lAID;
        /// <summary>
        /// cNum is stored and serialized as given. None of the methods here derive it from the
        /// slots or check its 0 to 6 range.
        /// </summary>
        public byte cNum;			  //个数 0~6
        /// <summary>
        /// GetAndSetCopyFriendPos treats a slot value of 0 as empty.
        /// </summary>
        public long lMain1;           //主切1
        public long lMain2;           //主切2
        public long lMain3;           //主切3
        public long lMain4;           //主切4
        public long lSub1;            //副切1
        public long lSub2;            //副切2

        public DB_PARTY()
        {
            ID = ProtocolID.DB_PARTY;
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
            // cNum is a single byte between lAID and the slots, so the reader must consume exactly
            // one byte at that point.
            packer.Pack_byte(cNum);
            packer.Pack_int64(lMain1);
            packer.Pack_int64(lMain2);
            packer.Pack_int64(lMain3);
            packer.Pack_int64(lMain4);
            packer.Pack_int64(lSub1);
            packer.Pack_int64(lSub2);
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
            cNum = Unpacker.Get_byte();
            lMain1 = Unpacker.Get_int64();
            lMain2 = Unpacker.Get_int64();
            lMain3 = Unpacker.Get_int64();
            lMain4 = Unpacker.Get_int64();
            lSub1 = Unpacker.Get_int64();
            lSub2 = Unpacker.Get_int64();
        }

        //------------------------------------
        public override string DefaultToString()
        {
            string retStr = base.DefaultToString();
            if (retStr != string.Empty)
                retStr = "{" + retStr + "},";
            else
                retStr = "{},";

            // Example: lAID 1, cNum 2, lMain1 10, lMain2 11 and the other slots 0 give
            // "1,2,a,b,0,0,0,0," after the braced base part.
            retStr += lAID.ToString("x") + ",";
            retStr += cNum.ToString("x") + ",";
            retStr += lMain1.ToString("x") + ",";
            retStr += lMain2.ToString("x") + ",";
            retStr += lMain3.ToString("x") + ",";
            retStr += lMain4.ToString("x") + ",";
            retStr += lSub1.ToString("x") + ",";
            retStr += lSub2.ToString("x") + ",";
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

            if (!ParseLong(ref p, ref lAID))
                return false;

            if (!ParseByte(ref p, ref cNum))
                return false;

            if (!ParseLong(ref p, ref lMain1))
                return false;

            if (!ParseLong(ref p, ref lMain2))
                return false;

            if (!ParseLong(ref p, ref lMain3))
                return false;

            if (!ParseLong(ref p, ref lMain4))
                return false;

            if (!ParseLong(ref p, ref lSub1))
                return false;

            if (!ParseLong(ref p, ref lSub2))
                return false;

            return true;
        }

        /// <summary>
        /// Returns a field-by-field copy of this party with lFriendUniqueID written into the first
        /// slot that holds 0. Slots are checked in the order lMain1 to lMain4, then lSub1 and
        /// lSub2. This object itself is not modified.
        /// </summary>
        public DB_PARTY GetAndSetCopyFriendPos(long lFriendUniqueID)
        {
            DB_PARTY party = new DB_PARTY();

            // cNum is copied as it is and is not incremented when the friend is added below.
            party.lAID = lAID;
            party.cNum = cNum;
            party.lMain1 = lMain1;
            party.lMain2 = lMain2;
            party.lMain3 = lMain3;
            party.lMain4 = lMain4;
            party.lSub1 = lSub1;
            party.lSub2 = lSub2;

            // Example: with lMain1 7, lMain2 0 and lMain3 0, the friend goes into lMain2 and
            // lMain3 stays 0. If all six slots are non-zero, no branch matches and the copy comes
            // back with the same slots.
            if (party.lMain1 == 0)
            {
                party.lMain1 = lFriendUniqueID;
            }
            else if (party.lMain2 == 0)
            {
                party.lMain2 = lFriendUniqueID;
            }
            else if (party.lMain3 == 0)
            {
                party.lMain3 = lFriendUniqueID;
            }
            else if (party.lMain4 == 0)
            {
                party.lMain4 = lFriendUniqueID;
            }
            else if (party.lSub1 == 0)
            {
                party.lSub1 = lFriendUniqueID;
            }
            else if (party.lSub2 == 0)
            {
                party.lSub2 = lFriendUniqueID;
            }

            return party;
        }
    }
}
