/*
 * Three ranking messages share one pattern and differ only in their fields. M2A_GetRanking carries
 * a ranking type byte and a login_id. A2M_GetRanking carries the same two fields plus an array of
 * RANKING_DATA entries. M2C_GetRanking carries the type byte and the array, without login_id. Each
 * class packs the base members first and then its own fields in declaration order, and its unpack,
 * text and parse methods follow that same order. The arrays pass through the ProtocolBase array
 * helpers by casting.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //====================================================
    public class M2A_GetRanking : ProtocolBase
    {
        /// <summary>
        /// Ranking type as a raw byte. Nothing in this class restricts it to the RankingType
        /// values.
        /// </summary>
        public byte eType;
        public long login_id;

        public M2A_GetRanking()
        {
            ID = ProtocolID.M2A_GetRanking;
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

            // eType goes before login_id. UnpackMembers and DefaultParse read in the same order,
            // so reordering one method without the others shifts every later field.
            packer.Pack_byte(eType);
            packer.Pack_int64(login_id);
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

            eType = Unpacker.Get_byte();
            login_id = Unpacker.Get_int64();
        }

        //------------------------------------
        public override string DefaultToString()
        {
             string retStr = base.DefaultToString();
             if (retStr != string.Empty)
                 retStr = "{" + retStr + "},";
             else
                 retStr = "{},";

          // With eType 4, login_id 26 and an empty base string, this method returns "{},4,1a,".
          retStr +=  eType.ToString("x") +  ",";
          retStr +=  login_id.ToString("x") +  ",";
           return retStr;
        }

        //------------------------------------
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;

              if(p[0]=='{')
              {
                   p = p.Substring(1);
                   if(!base.DefaultParse(ref p))
                    return false;

                  int indexEnd = p.IndexOf("},");
                  if(indexEnd>=0)
                  {
                      p = p.Substring(indexEnd+2);
                  }
              }

           if(!ParseByte(ref p,ref eType))
            return false;

           if(!ParseLong(ref p,ref login_id))
            return false;

           return true;
        }
    }
}

//======================================================================================
//======================================================================================
//======================================================================================
//======================================================================================
//======================================================================================
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //====================================================
    public class A2M_GetRanking : ProtocolBase
    {
        public byte eType;
        public long login_id;
        /// <summary>
        /// Starts as an empty array rather than null, so packing or printing a new message does not
        /// pass null to the array helpers.
        /// </summary>
        public RANKING_DATA[] cRankingDatas = new RANKING_DATA[0];

        public A2M_GetRanking()
        {
            ID = ProtocolID.A2M_GetRanking;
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

            packer.Pack_byte(eType);
            packer.Pack_int64(login_id);
            // The cast reuses the same array through C# array covariance, so no entries are
            // copied.
            packer.PackArray((ProtocolBase[])cRankingDatas);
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

            eType = Unpacker.Get_byte();
            login_id = Unpacker.Get_int64();
            // Replaces the field with the array just read. The array object held before is not
            // passed to the unpacker.
            cRankingDatas = Unpacker.GetArray_ProtocolBase<RANKING_DATA>();
        }

        //------------------------------------
        public override string DefaultToString()
        {
             string retStr = base.DefaultToString();
             if (retStr != string.Empty)
                 retStr = "{" + retStr + "},";
             else
                 retStr = "{},";

          retStr +=  eType.ToString("x") +  ",";
          retStr +=  login_id.ToString("x") +  ",";
          // The trailing comma separates the array text from whatever follows it in an enclosing
          // record's text.
          retStr +=  ArrayToString((ProtocolBase[]) cRankingDatas ) +",";
           return retStr;
        }

        //------------------------------------
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty)
                return true;

              if(p[0]=='{')
              {
                   p = p.Substring(1);
                   if(!base.DefaultParse(ref p))
                    return false;

                  int indexEnd = p.IndexOf("},");
                  if(indexEnd>=0)
                  {
                      p = p.Substring(indexEnd+2);
                  }
              }

           if(!ParseByte(ref p,ref eType))
            return false;

           if(!ParseLong(ref p,ref login_id))
            return false;

           // ParseArray must assign cRankingDatas through out before it returns, so the field is
           // replaced whether the call returns true or false.
           if(!ParseArray<RANKING_DATA>(ref p, out cRankingDatas))
            return false;

           return true;
        }
    }
}

//======================================================================================
//======================================================================================
//======================================================================================
//======================================================================================
//======================================================================================
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //====================================================
    public class M2C_GetRanking : ProtocolBase
    {
        /// <summary>
        /// The same kind of type byte as in the request, sent back with the entries but without a
        /// login_id.
        /// </summary>
        public byte eType;
        public RANKING_DATA[] cRankingDatas = new RANKING_DATA[0];

        public M2C_GetRanking()
        {
            ID = ProtocolID.M2C_GetRanking;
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

            packer.Pack_byte(eType);
            // The array follows eType directly, so the reader must consume exactly one byte before
            // it reads the array.
            packer.PackArray((ProtocolBase[])cRankingDatas);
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

            eType = Unpacker.Get_byte();
            cRankingDatas = Unpacker.GetArray_ProtocolBase<RANKING_DATA>();
        }

        //------------------------------------
        public override string DefaultToString()
        {
            string retStr = base.DefaultToString();
            if (retStr != string.Empty)
                retStr = "{" + retStr + "},";
            else
                retStr = "{},";

            // With eType 2 and an empty base, the output starts "{},2," and is followed by the
            // array text and a comma.
            retStr += eType.ToString("x") + ",";
            retStr += ArrayToString((ProtocolBase[])cRankingDatas) + ",";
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

            if (!ParseByte(ref p, ref eType))
                return false;

            if (!ParseArray<RANKING_DATA>(ref p, out cRankingDatas))
                return false;

            return true;
        }
    }
}
