/*
 * Request to level up one hero, named by a 64-bit unique ID, with a one-byte action code. Fields
 * go out as the base members, then lUniqID, then type. DefaultUnpack, DefaultToString and
 * DefaultParse all walk the same order, so adding a field means changing all four methods
 * together. The enum puts request kinds and failure results in one byte range.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class C2M_LevelUpHero : ProtocolBase
    {
        /// <summary>
        /// Values 1 and 2 are request kinds and 3 to 6 are failure results. The trailing names are
        /// aliases, so HERO_LEVEL_UP_MAX and HeroLeveUpType_MAX_LEVEL_UP both equal MAXLEVELUP,
        /// which is 2.
        /// </summary>
        public enum HeroLeveUpType : byte
        {
            NONE = 0,         //无class

            LEVELUP = 1,       //普通英雄Levelup

            MAXLEVELUP = 2,        //英雄提升

            //Error type
            F_NO_HERO = 3,    //fail,没有这个英雄

            F_MAX_LEVEL = 4,  //英雄满级

            F_NO_EXP = 5,    //没有英雄经验

            F_ERROR_TYPE = 6,     //错误class

            HeroLeveUpType_INVALID = NONE, HeroLeveUpType_LEVEL_UP = LEVELUP, HeroLeveUpType_MAX_LEVEL_UP = MAXLEVELUP, HERO_LEVEL_UP_MAX = MAXLEVELUP,
        }

        public long lUniqID;
        /// <summary>
        /// Stores a HeroLeveUpType as a raw byte, so values outside the enum pass through packing
        /// unchanged.
        /// </summary>
        public byte type;

        public C2M_LevelUpHero()
        {
            ID = ProtocolID.C2M_LevelUpHero;
        }
        //--------------------------------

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

            packer.Pack_int64(lUniqID);
            packer.Pack_byte(type);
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

            lUniqID = Unpacker.Get_int64();
            type = Unpacker.Get_byte();
        }

        //------------------------------------
        public override string DefaultToString()
        {
            string retStr = base.DefaultToString();
            if (retStr != string.Empty)
                retStr = "{" + retStr + "},";
            else
                retStr = "{},";

            // Written in hex without a prefix. For example, lUniqID 255 becomes "ff,".
            retStr += lUniqID.ToString("x") + ",";
            retStr += type.ToString("x") + ",";
            return retStr;
        }

        //------------------------------------
        public override bool DefaultParse(ref string p)
        {

            // Empty text returns true and leaves lUniqID and type as they were.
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

            // Each Parse call consumes its value from p, so the order here must match
            // DefaultToString. A failure stops at that field and leaves the later fields
            // untouched.
            if (!ParseLong(ref p, ref lUniqID))
                return false;

            if (!ParseByte(ref p, ref type))
                return false;

            return true;
        }
    }
}
