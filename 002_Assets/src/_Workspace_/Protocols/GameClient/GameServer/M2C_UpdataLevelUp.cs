/*
 * Reply that describes the outcome of a hero level-up: the experience and level before the change,
 * the hero's record, a result byte, resource data and a success flag. PackMembers writes these in
 * declaration order, using PackProtocolBase for the two nested records. UnpackMembers reads them
 * back with GetProtocolBase in the same order. The text form wraps each nested record in its own
 * braces and writes the flag as 1 or 0.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_UpdataLevelUp : ProtocolBase
    {
        public long lExpOld;     //旧经验
        public int nLevelOld;    //旧等级
        /// <summary>
        /// Created up front, so a new message has a hero record to pack. Unpacking and parsing
        /// replace it with another instance.
        /// </summary>
        public DB_HERO_DATA HeroData = new DB_HERO_DATA();   //英雄数据
        public byte cResultType;   //处理类型
        /// <summary>
        /// Unlike HeroData, this field starts as null. DefaultToString calls its ToString directly,
        /// so it must be assigned before that method runs.
        /// </summary>
        public M2C_AccResData accResData;  //获得资源情况
        public bool bUpdateSuccess;     //刷新成功
        public M2C_UpdataLevelUp()
        {
            ID = ProtocolID.M2C_UpdataLevelUp;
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

            packer.Pack_int64(lExpOld);
            packer.Pack_int32(nLevelOld);
            packer.PackProtocolBase(HeroData);
            // cResultType sits between the two nested records, so HeroData must be read back with
            // exactly the bytes it wrote for this byte to line up.
            packer.Pack_byte(cResultType);
            packer.PackProtocolBase(accResData);
            packer.Pack_boolean(bUpdateSuccess);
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

            lExpOld = Unpacker.Get_int64();
            nLevelOld = Unpacker.Get_int32();
            HeroData = Unpacker.GetProtocolBase<DB_HERO_DATA>();
            cResultType = Unpacker.Get_byte();
            accResData = Unpacker.GetProtocolBase<M2C_AccResData>();
            bUpdateSuccess = Unpacker.Get_boolean();
        }

        //------------------------------------
        public override string DefaultToString()
        {
            string retStr = base.DefaultToString();
            if (retStr != string.Empty)
                retStr = "{" + retStr + "},";
            else
                retStr = "{},";

            retStr += lExpOld.ToString("x") + ",";
            retStr += nLevelOld.ToString("x") + ",";
            // Nested records are wrapped in braces so that their own comma-separated fields stay
            // grouped, as in "{<hero text>},".
            retStr += "{" + HeroData.ToString() + "},";
            retStr += cResultType.ToString("x") + ",";
            retStr += "{" + accResData.ToString() + "},";
            // Booleans are written as 1 or 0, not in the hex form the other fields use.
            retStr += bUpdateSuccess == true ? "1," : "0,";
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

            if (!ParseLong(ref p, ref lExpOld))
                return false;

            if (!ParseInt(ref p, ref nLevelOld))
                return false;

            // ParseProtocol assigns HeroData through out, so a new object takes the place of the
            // existing one.
            if (!ParseProtocol<DB_HERO_DATA>(ref p, out HeroData))
                return false;

            if (!ParseByte(ref p, ref cResultType))
                return false;

            if (!ParseProtocol<M2C_AccResData>(ref p, out accResData))
                return false;

            if (!ParseBool(ref p, ref bUpdateSuccess))
                return false;

            return true;
        }
    }
}
