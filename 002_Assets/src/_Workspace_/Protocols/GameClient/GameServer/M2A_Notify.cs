/*
 * Message whose only own field is an array of DB_NOTIFY_DATA records. PackMembers writes the base
 * members and then the array. UnpackMembers replaces Notifys with the array it reads back.
 * DefaultPack and DefaultUnpack wrap these calls with the optional 32-bit protocol ID and the
 * buffer handling. The text form puts the braced base part first and the array text after it.
 */
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2A_Notify : ProtocolBase
    {
        /// <summary>
        /// Initialized empty, so a new message has no null array to pack or print. Unpacking and
        /// parsing both put a different array in its place.
        /// </summary>
        public DB_NOTIFY_DATA[] Notifys = new DB_NOTIFY_DATA[0];              //消息内容

        public M2A_Notify()
        {
            ID = ProtocolID.M2A_Notify;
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
            // The cast shares the same array through covariance rather than copying it.
            packer.PackArray((ProtocolBase[])Notifys);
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

            Notifys = Unpacker.GetArray_ProtocolBase<DB_NOTIFY_DATA>();
        }

        //------------------------------------
        public override string DefaultToString()
        {
             string retStr = base.DefaultToString();
             if (retStr != string.Empty)
                 retStr = "{" + retStr + "},";
             else
                 retStr = "{},";

          retStr +=  ArrayToString((ProtocolBase[]) Notifys ) +",";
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

           // The only field after the base part. An empty p already returned true above, which
           // leaves Notifys as it was.
           if(!ParseArray<DB_NOTIFY_DATA>(ref p, out Notifys))
            return false;

           return true;
        }
    }
}
