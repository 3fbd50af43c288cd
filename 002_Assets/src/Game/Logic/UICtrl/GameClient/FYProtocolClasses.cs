/*
 * Defines network message types, each carrying a fixed list of fields in a fixed order. Every
 * class sets its ProtocolID in the constructor, writes its fields with BinaryPacker after the base
 * class's fields, and reads them back with BinaryUnpacker in exactly the same order. DefaultPack
 * can put the 32-bit ID first and leaves the bytes in Data; DefaultUnpack can read that ID first
 * and records where reading stopped. DefaultToString builds a text form and DefaultParse reads it
 * back, and both must list the fields in the same order as the binary methods.
 */
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using System;
using UnityEngine;
using Ionic.Zlib;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// Carries three DrawCardLog arrays. Unlike the other classes here it derives from
    /// ProtocolToClient, so whatever that class packs through base.PackMembers comes ahead of these
    /// arrays on the wire.
    /// </summary>
    public class A2M_GetDrawCardLog : ProtocolToClient
    {
        /// <summary>
        /// DefaultPack writes the ID set here when packID is true, so a new instance packs as this
        /// message type with no further setup.
        /// </summary>
        public A2M_GetDrawCardLog()
        {
            ID = ProtocolID.A2M_GetDrawCardLog;
        }

        /// <summary>
        /// The three arrays go out and come back in the order Link, Money, Point. All three have
        /// the same element type, so a reader that swapped two reads would put one list's entries
        /// into the other field without any type mismatch.
        /// </summary>
        public DrawCardLog[] drawCardLogsByLink;
        public DrawCardLog[] drawCardLogsByMoney;
        public DrawCardLog[] drawCardLogsByPoint;

        /// <summary>
        /// Builds a new packer on every call and replaces Data with its buffer, so a repeated call
        /// never appends to an earlier result. With packID true the 32-bit ID comes first, and the
        /// receiving DefaultUnpack must then be called with unpackID true, or the ID would be read
        /// as the start of the first field.
        /// </summary>
        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // The base fields are written first. Moving this call after the array writes would
            // shift every position the reader expects.
            base.PackMembers(ref packer);

            packer.PackArray(drawCardLogsByLink);
            packer.PackArray(drawCardLogsByMoney);
            packer.PackArray(drawCardLogsByPoint);
        }

        /// <summary>
        /// Mirrors DefaultPack: a new unpacker over UnpackData, then the optional ID, then the
        /// members. The unpacker's Index after the last field is kept in UnpackedIndex, so a caller
        /// can see how far into UnpackData this message reached.
        /// </summary>
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            // The cast accepts any 32-bit value; nothing in this method compares it with the ID
            // the constructor set.
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // Reads the arrays in the order PackMembers wrote them; UnpackMembers must change
            // whenever PackMembers does.
            drawCardLogsByLink = Unpacker.GetArray_ProtocolBase<DrawCardLog>();
            drawCardLogsByMoney = Unpacker.GetArray_ProtocolBase<DrawCardLog>();
            drawCardLogsByPoint = Unpacker.GetArray_ProtocolBase<DrawCardLog>();
        }

        /// <summary>
        /// Wraps the base text in braces and follows it with a comma, then appends each field and a
        /// comma. An empty or a null base result both give "{},", because string concatenation
        /// treats null as empty, so the output always starts with a brace-delimited base section
        /// that DefaultParse can skip.
        /// </summary>
        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            // The field order here must match DefaultParse below: Link, Money, Point.
            str += ArrayToString(drawCardLogsByLink) + ",";
            str += ArrayToString(drawCardLogsByMoney) + ",";
            str += ArrayToString(drawCardLogsByPoint) + ",";

            return str;
        }

        /// <summary>
        /// Consumes p from the front and returns false at the first field that fails; fields parsed
        /// before that point keep their new values. An empty p returns true and changes no field. p
        /// must not be null: the empty check does not catch null, and p[0] would then throw.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                // For text from DefaultToString such as "{},..." dropping the '{' leaves "},...";
                // base.DefaultParse reads from there first.
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                // Cuts everything up to and including the first "}," still in p, which closes the
                // base section. If base.DefaultParse consumed nothing, "},a," becomes "a,". If no
                // "}," is found, p stays as the base parse left it; without a leading '{' this
                // whole step is skipped and p is read as fields at once.
                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            // Each array parse must succeed for the next to run, so a bad Link list leaves Money
            // and Point as they were before the call.
            if (!ParseArray(ref p, out drawCardLogsByLink)) return false; 
            if (!ParseArray(ref p, out drawCardLogsByMoney)) return false; 
            if (!ParseArray(ref p, out drawCardLogsByPoint)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Same three DrawCardLog arrays, field order and text form as A2M_GetDrawCardLog, but derived
    /// directly from ProtocolBase and tagged with its own ID. The two differ only in ProtocolID and
    /// in what each base class writes first.
    /// </summary>
    public class M2C_GetDrawCardLog : ProtocolBase
    {
        public M2C_GetDrawCardLog()
        {
            ID = ProtocolID.M2C_GetDrawCardLog;
        }

        public DrawCardLog[] drawCardLogsByLink;
        public DrawCardLog[] drawCardLogsByMoney;
        public DrawCardLog[] drawCardLogsByPoint;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // Written after the base fields as Link, Money, Point, matching UnpackMembers and
            // DefaultParse in this class.
            packer.PackArray(drawCardLogsByLink);
            packer.PackArray(drawCardLogsByMoney);
            packer.PackArray(drawCardLogsByPoint);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            // As in every class here, UnpackedIndex is set only after all members are read, so it
            // reflects the end of this message's fields.
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            drawCardLogsByLink = Unpacker.GetArray_ProtocolBase<DrawCardLog>();
            drawCardLogsByMoney = Unpacker.GetArray_ProtocolBase<DrawCardLog>();
            drawCardLogsByPoint = Unpacker.GetArray_ProtocolBase<DrawCardLog>();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            str += ArrayToString(drawCardLogsByLink) + ",";
            str += ArrayToString(drawCardLogsByMoney) + ",";
            str += ArrayToString(drawCardLogsByPoint) + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            if (!ParseArray(ref p, out drawCardLogsByLink)) return false; 
            if (!ParseArray(ref p, out drawCardLogsByMoney)) return false; 
            if (!ParseArray(ref p, out drawCardLogsByPoint)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Has no fields of its own: packed with packID true it holds the ID and only what ProtocolBase
    /// writes, and its text form is just the "{...}," base section.
    /// </summary>
    public class C2M_GetFirstChargeBonus : ProtocolBase
    {
        public C2M_GetFirstChargeBonus()
        {
            ID = ProtocolID.C2M_GetFirstChargeBonus;
        }
        
        /// <summary>
        /// Result codes numbered from zero: SUCCESS 0, F_NO_CHARGE_RECORD 1, F_ALREADY_RECEIVED 2.
        /// This class stores and packs none of them itself.
        /// </summary>
        public enum RESULT_TYPE
        {
            SUCCESS,
            F_NO_CHARGE_RECORD,
            F_ALREADY_RECEIVED
        }

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            // Only the base fields are written. Adding a field here requires the same addition, at
            // the same position, in UnpackMembers, DefaultToString and DefaultParse.
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            // With no fields of its own, parsing succeeds once the base section is handled, and
            // any text after "}," is left in p unread.
            return true;
        }
    }

    /// <summary>
    /// Carries one result byte after the base fields.
    /// </summary>
    public class M2C_GetFirstChargeBonus : ProtocolBase
    {
        public M2C_GetFirstChargeBonus()
        {
            ID = ProtocolID.M2C_GetFirstChargeBonus;
        }

        /// <summary>
        /// Written as a single byte on the wire and as lower-case hex in text, e.g. 10 becomes "a,"
        /// and 255 becomes "ff,".
        /// </summary>
        public byte cResult;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_byte(cResult);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            cResult = Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            // The "x" format gives bare hex digits with no prefix, so the text form round-trips
            // only if ParseByte reads hex.
            str += cResult.ToString("x") + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            if (!ParseByte(ref p, ref cResult)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Describes one gift entry: an id, a cond value, a byte array type and an Int32 array num,
    /// written in that order after the base fields.
    /// </summary>
    public class AccChargeGift : ProtocolBase
    {
        public AccChargeGift()
        {
            ID = ProtocolID.AccChargeGift;
        }

        /// <summary>
        /// This is a public static field rather than a const or readonly one, so any code can
        /// change it at run time. The pack and parse methods of this class never read it, and
        /// PackArray writes each array at whatever length it holds.
        /// </summary>
        public static UInt32 MAX_GIFT_NUM = 3;
        /// <summary>
        /// The first six names take the values 0 to 5: ITEM 0, POINT 1, MONEY 2, LINK 3,
        /// ACHIEVEMENT 4, GT_NULL 5. The remaining names are aliases equal to earlier members, so
        /// GT_CASH == MONEY == 2 and POINT_LINK == LINK == 3, and a switch cannot list an alias
        /// next to the member it equals.
        /// </summary>
        public enum GIFT_TYPE
        {
            ITEM,
            POINT,
            MONEY,
            LINK,
            ACHIEVEMENT,
            GT_NULL,
            /// <summary>
            /// Each alias takes the value of the member named on its right, not the next free
            /// number, so adding a member before GT_NULL would shift GT_NULL but leave the aliases
            /// tied to their targets.
            /// </summary>
            GT_ITEM = ITEM, GT_SCORE = POINT, GT_CASH = MONEY, GT_EMOTION = LINK, GT_TROPHY = ACHIEVEMENT,
            POINT_LINK = LINK, POINT_ACHIEVEMENT = ACHIEVEMENT
        }

        public Int32 id;
        public Int32 cond;
        /// <summary>
        /// Stored as bytes, so a GIFT_TYPE value must be cast to byte before it is placed here;
        /// every member fits, the largest being 5. It starts as an empty array, so a new instance
        /// has an array to pack rather than null.
        /// </summary>
        public byte[] type = new byte[0];
        /// <summary>
        /// Packed as a separate array after type; nothing in this class keeps the lengths of type
        /// and num equal.
        /// </summary>
        public Int32[] num = new Int32[0];

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int32(id);
            packer.Pack_int32(cond);
            packer.PackArray(type);
            packer.PackArray(num);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            id = Unpacker.Get_int32();
            cond = Unpacker.Get_int32();
            type = Unpacker.GetArray_byte();
            num = Unpacker.GetArray_int32();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            // id and cond are printed in hex; a negative Int32 prints all eight digits of its
            // two's complement, e.g. -1 becomes "ffffffff".
            str += id.ToString("x") + ",";
            str += cond.ToString("x") + ",";
            str += ArrayToString(type) + ",";
            str += ArrayToString(num) + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            // id and cond are read with ParseInt before the two arrays, matching the order
            // DefaultToString wrote them.
            if (!ParseInt(ref p, ref id)) return false; 
            if (!ParseInt(ref p, ref cond)) return false; 
            if (!ParseArray(ref p, out type)) return false; 
            if (!ParseArray(ref p, out num)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Has the same fields as AccChargeGift, in the same order, plus a title string written last.
    /// </summary>
    public class ShoppingCharge : ProtocolBase
    {
        public ShoppingCharge()
        {
            ID = ProtocolID.ShoppingCharge;
        }

        /// <summary>
        /// A separate static field from AccChargeGift.MAX_GIFT_NUM; changing one does not change
        /// the other, and this class's methods do not read it either.
        /// </summary>
        public static UInt32 MAX_GIFT_NUM = 3;
        /// <summary>
        /// Uses the same numbers as the first five members of AccChargeGift.GIFT_TYPE, ITEM 0 to
        /// ACHIEVEMENT 4, but is a separate enum type, so moving a value between the two needs a
        /// cast.
        /// </summary>
        public enum GIFT_TYPE
        {
            ITEM,
            POINT,
            MONEY,
            LINK,
            ACHIEVEMENT
        }

        public Int32 id;
        public Int32 cond;
        public byte[] type = new byte[0];
        public Int32[] num = new Int32[0];
        /// <summary>
        /// Starts as string.Empty so a new instance packs and prints an empty title rather than
        /// null.
        /// </summary>
        public String sTitle = string.Empty;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int32(id);
            packer.Pack_int32(cond);
            packer.PackArray(type);
            packer.PackArray(num);
            // The title is the last field written, so a reader that stops after num would still
            // read the shared prefix correctly but leave the title bytes unread.
            packer.Pack_string(sTitle);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            id = Unpacker.Get_int32();
            cond = Unpacker.Get_int32();
            type = Unpacker.GetArray_byte();
            num = Unpacker.GetArray_int32();
            sTitle = Unpacker.Get_string();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            str += id.ToString("x") + ",";
            str += cond.ToString("x") + ",";
            str += ArrayToString(type) + ",";
            str += ArrayToString(num) + ",";
            // The title is appended as is, without quoting, so a comma inside it looks in the text
            // form exactly like a field separator.
            str += sTitle + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            if (!ParseInt(ref p, ref id)) return false; 
            if (!ParseInt(ref p, ref cond)) return false; 
            if (!ParseArray(ref p, out type)) return false; 
            if (!ParseArray(ref p, out num)) return false; 
            // The title is read last, after both arrays, as it was written.
            if (!ParseString(ref p, ref sTitle)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Holds an order number, a string and a picture number, packed as int32, string, int32 after
    /// the base fields.
    /// </summary>
    public class VariousInfo : ProtocolBase
    {
        public VariousInfo()
        {
            ID = ProtocolID.VariousInfo;
        }

        public int nOrder;
        /// <summary>
        /// Starts as string.Empty so packing and printing a new instance never meet a null string.
        /// </summary>
        public String pUrl = string.Empty;
        public int nPicID;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int32(nOrder);
            packer.Pack_string(pUrl);
            packer.Pack_int32(nPicID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            nOrder = Unpacker.Get_int32();
            pUrl = Unpacker.Get_string();
            nPicID = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";
            
            str += nOrder.ToString("x") + ",";
            // The string sits between the two hex numbers and is written unquoted, so any comma it
            // contains lands between those two fields in the text.
            str += pUrl + ",";
            str += nPicID.ToString("x") + ",";
            
            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            if (!ParseInt(ref p, ref nOrder)) return false; 
            // The string is read between the two numbers, so ParseString must stop at the right
            // point for nPicID to parse.
            if (!ParseString(ref p, ref pUrl)) return false; 
            if (!ParseInt(ref p, ref nPicID)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Pairs an id with item IDs held as unsigned 32-bit values and counts held as signed 32-bit
    /// values.
    /// </summary>
    public class ReviewGift : ProtocolBase
    {
        public ReviewGift()
        {
            ID = ProtocolID.ReviewGift;
        }

        /// <summary>
        /// As in AccChargeGift, a mutable static that no method in this class consults.
        /// </summary>
        public static UInt32 MAX_GIFT_NUM = 3;

        public Int32 id;
        /// <summary>
        /// Read back with GetArray_uint32, so changing the element type of itemID also needs a
        /// matching unpacker call; starts empty so a new instance packs an array rather than null.
        /// </summary>
        public uint[] itemID = new uint[0];
        public Int32[] num = new Int32[0];

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int32(id);
            // itemID goes before num; both use PackArray, which picks its element encoding from
            // the array type.
            packer.PackArray(itemID);
            packer.PackArray(num);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            id = Unpacker.Get_int32();
            itemID = Unpacker.GetArray_uint32();
            num = Unpacker.GetArray_int32();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            str += id.ToString("x") + ",";
            str += ArrayToString(itemID) + ",";
            str += ArrayToString(num) + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            if (!ParseInt(ref p, ref id)) return false; 
            if (!ParseArray(ref p, out itemID)) return false; 
            if (!ParseArray(ref p, out num)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Pairs a 64-bit lAID with a 32-bit quest number, packed in that order after the base fields.
    /// </summary>
    public class DB_ACC_CHARGE_DATA : ProtocolBase
    {
        public DB_ACC_CHARGE_DATA()
        {
            ID = ProtocolID.DB_ACC_CHARGE_DATA;
        }

        /// <summary>
        /// Printed in hex like the other numbers; a negative Int64 gives sixteen digits, e.g. -1
        /// becomes "ffffffffffffffff", so ParseLong must accept that width.
        /// </summary>
        public Int64 lAID;
        public Int32 nQuestID;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            packer.Pack_int64(lAID);
            packer.Pack_int32(nQuestID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            lAID = Unpacker.Get_int64();
            nQuestID = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            str += lAID.ToString("x") + ",";
            str += nQuestID.ToString("x") + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            // The 64-bit field is read first, then the quest number, as DefaultToString wrote
            // them.
            if (!ParseLong(ref p, ref lAID)) return false; 
            if (!ParseInt(ref p, ref nQuestID)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Field for field identical to DB_ACC_CHARGE_DATA over the same ProtocolBase; only the
    /// ProtocolID differs, so bytes packed with packID false cannot tell the two apart.
    /// </summary>
    public class DB_SHOPPING_CHARGE_DATA : ProtocolBase
    {
        public DB_SHOPPING_CHARGE_DATA()
        {
            ID = ProtocolID.DB_SHOPPING_CHARGE_DATA;
        }

        public Int64 lAID;
        public Int32 nQuestID;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // Same write order as DB_ACC_CHARGE_DATA: lAID, then nQuestID.
            packer.Pack_int64(lAID);
            packer.Pack_int32(nQuestID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            lAID = Unpacker.Get_int64();
            nQuestID = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            str += lAID.ToString("x") + ",";
            str += nQuestID.ToString("x") + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            if (!ParseLong(ref p, ref lAID)) return false; 
            if (!ParseInt(ref p, ref nQuestID)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Another message with no fields of its own; its packed form is the optional ID plus whatever
    /// ProtocolBase writes.
    /// </summary>
    public class C2M_CheckDropRate : ProtocolBase
    {
        public C2M_CheckDropRate()
        {
            ID = ProtocolID.C2M_CheckDropRate;
        }
        
        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            // Returns true whether or not p holds anything after the base section; nothing further
            // is consumed.
            return true;
        }
    }

    /// <summary>
    /// Carries a nested DB_SHOP_FLAG object and a result byte after the base fields.
    /// </summary>
    public class M2C_CheckDropRate : ProtocolBase
    {
        public M2C_CheckDropRate()
        {
            ID = ProtocolID.M2C_CheckDropRate;
        }
        
        /// <summary>
        /// SUCCESS is 0 and FALL is 1.
        /// </summary>
        public enum RESULT
        {
            SUCCESS,
            FALL,
        }
        /// <summary>
        /// Declared before aDBShopFlag but packed after it; the wire and text order follow
        /// PackMembers, not the order of the declarations.
        /// </summary>
        public byte cResult;
        /// <summary>
        /// Created here so DefaultToString can call aDBShopFlag.ToString() on a new instance.
        /// UnpackMembers and DefaultParse assign a new object to this field rather than filling in
        /// the existing one, so a reference taken earlier keeps the old object.
        /// </summary>
        public DB_SHOP_FLAG aDBShopFlag = new DB_SHOP_FLAG();

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The nested object is written with false as the second argument and read back in
            // UnpackMembers with the same false; the two flags must keep matching or the reader
            // and writer disagree on the nested layout.
            packer.PackProtocolBase(aDBShopFlag, false);
            packer.Pack_byte(cResult);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            // The nested object is read before cResult, matching PackMembers.
            aDBShopFlag = Unpacker.GetProtocolBase<DB_SHOP_FLAG>(false);
            cResult = Unpacker.Get_byte();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            // The nested object's text gets its own braces, so the whole output has the shape
            // "{base},{flag},result," with the result in hex.
            str += "{" + aDBShopFlag.ToString() + "},";
            str += cResult.ToString("x") + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            // The nested object is parsed before the result byte, mirroring DefaultToString; if
            // ParseProtocol fails, parsing stops and cResult keeps its old value.
            if (!ParseProtocol<DB_SHOP_FLAG>(ref p, out aDBShopFlag)) return false; 
            if (!ParseByte(ref p, ref cResult)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Carries only a quest number after the base fields.
    /// </summary>
    public class C2M_GetAccChargeGift : ProtocolBase
    {
        public C2M_GetAccChargeGift()
        {
            ID = ProtocolID.C2M_GetAccChargeGift;
        }
        
        public Int32 nQuestID;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The only field of this message, written as a 32-bit value.
            packer.Pack_int32(nQuestID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            nQuestID = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            str += nQuestID.ToString("x") + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            // A false from ParseInt leaves nQuestID as ParseInt set it and ends the parse.
            if (!ParseInt(ref p, ref nQuestID)) return false; 

            return true;
        }
    }

    /// <summary>
    /// Carries a 64-bit login_id ahead of the quest number; a reader must take the Int64 first,
    /// since the quest number starts only after it.
    /// </summary>
    public class M2A_GetAccChargeGift : ProtocolBase
    {
        public M2A_GetAccChargeGift()
        {
            ID = ProtocolID.M2A_GetAccChargeGift;
        }
        
        public Int64 login_id;
        public Int32 nQuestID;

        public override void DefaultPack(bool packID)
        {
            BinaryPacker pak = new BinaryPacker();
            if(packID)
                pak.PackU32((UInt32)ID);

            PackMembers(ref pak);

            Data = pak.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);

            // The order is login_id then nQuestID, while C2M_GetAccChargeGift packs nQuestID
            // alone, so the two bodies differ in layout even though both carry a quest number.
            packer.Pack_int64(login_id);
            packer.Pack_int32(nQuestID);
        }

        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpak = new BinaryUnpacker(UnpackData);
            if(unpackID)
                ID = (ProtocolID)unpak.GetU32();

            UnpackMembers(ref unpak);
            UnpackedIndex = unpak.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);

            login_id = Unpacker.Get_int64();
            // Reads in the same order as PackMembers: the Int64 first, then the Int32.
            nQuestID = Unpacker.Get_int32();
        }

        public override string DefaultToString()
        {
            string str = base.DefaultToString();

            if (string.Empty != str)
                str = "{" + str + "},";
            else
                str = "{},";

            // Both numbers are printed in hex; login_id may take up to sixteen digits.
            str += login_id.ToString("x") + ",";
            str += nQuestID.ToString("x") + ",";

            return str;
        }

        public override bool DefaultParse(ref string p)
        {
            #region ParseImpliction
            if (string.Empty == p)
                return true;

            if ('{' == p[0])
            {
                p = p.Substring(1);

                if (!base.DefaultParse(ref p))
                    return false;

                int s = p.IndexOf("},");
                if (s >= 0)
                    p = p.Substring(s + 2);
            }
            #endregion

            // The long is read before the int, matching DefaultToString; if either read fails the
            // method returns false.
            if (!ParseLong(ref p, ref login_id)) return false; 
            if (!ParseInt(ref p, ref nQuestID)) return false; 

            return true;
        }
    }
}
