/*
 * Client request that names which ranking list to fetch, carried as a single byte. DefaultPack can
 * write the protocol ID first as a 32-bit value. It then calls PackMembers, which writes the base
 * members and then eType, and stores the result in Data. DefaultUnpack reads the same order back
 * and stores the reader position in UnpackedIndex. DefaultToString and DefaultParse give a
 * matching text form: the base part in braces, then each field in hex followed by a comma.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    //====================================================
    public class C2M_GetRanking : ProtocolBase
    {
        /// <summary>
        /// Values travel as the byte in eType. The RT_ names are aliases that share the values 0, 1
        /// and 2, so a received 0 cast back to this enum equals both PLAYER_RANK and RT_LEVEL.
        /// </summary>
        public enum RankingType : byte
        {
            PLAYER_RANK = 0,         //协议：玩家排行榜

            GUILD_INVESTMENT = 1,    //协议：公会投资排行

            PLAYER_PVP = 2,          //协议：玩家PVP排行

            NULL = 3,                                 //协议：无排行榜：关闭排行榜和数据刷新

            RT_POWER = 4,

            RT_LEVEL = PLAYER_RANK, RT_GUILD_EXP = GUILD_INVESTMENT, RT_PVP = PLAYER_PVP,

        }
        /// <summary>
        /// Holds a RankingType value as a raw byte, so any byte from 0 to 255 packs and unpacks
        /// unchanged.
        /// </summary>
        public byte eType;
        public C2M_GetRanking()
        {
            ID = ProtocolID.C2M_GetRanking;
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

            // The byte stream carries no field names, so the field order here must match
            // UnpackMembers and DefaultParse.
            packer.Pack_byte(eType);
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
           return retStr;
        }

        //------------------------------------
        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success and leaves eType unchanged.
            if (p == string.Empty)
                return true;

              if(p[0]=='{')
              {
                   p = p.Substring(1);
                   if(!base.DefaultParse(ref p))
                    return false;

                  // Skips past the first "}," after the base part. If none is found, p stays where
                  // the base parse stopped.
                  int indexEnd = p.IndexOf("},");
                  if(indexEnd>=0)
                  {
                      p = p.Substring(indexEnd+2);
                  }
              }

           if(!ParseByte(ref p,ref eType))
            return false;

           return true;
        }
    }
}

//======================================================================================
