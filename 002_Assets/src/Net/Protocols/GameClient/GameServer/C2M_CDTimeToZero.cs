/*
 * Defines a message that carries no fields of its own beyond what ProtocolBase handles. Packing
 * writes an optional 32-bit ID and then the base members, and unpacking reads them back in that
 * same order. The text form wraps the base's text in braces followed by a comma.
 */
using System;
namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    public class M2C_CDTimeToZero : ProtocolBase
    {
        public M2C_CDTimeToZero()
        {
            ID = ProtocolID.M2C_CDTimeToZero;
        }
        //--------------------------------------------------------------------
        public override void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            //----------------
            if (packID)
                packer.PackU32((uint)ID);
            // No members of its own are added, so the buffer holds only the optional ID and
            // whatever the base writes.
            PackMembers(ref packer);
            //----------------
            Data = packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker packer)
        {
            base.PackMembers(ref packer);
        }
        //--------------------------------------------------------------------
        public override void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(UnpackData);
            //----------------
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            // Reads in the same order as packing, and the reader's position afterwards is stored
            // in UnpackedIndex.
            UnpackMembers(ref unpacker);
            //----------------
            UnpackedIndex = unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
            base.UnpackMembers(ref Unpacker);
        }
        //--------------------------------------------------------------------
        public override string DefaultToString()
        {
            string str = base.DefaultToString();
            // An empty base string gives "{},", and a base string "x" gives "{x},".
            if (str != string.Empty)
                str = "{" + str + "},";
            else
                str = "{},";
            return str;
        }
        public override bool DefaultParse(ref string p)
        {
            if (p == string.Empty) return true;
            // Empty input, or input not starting with a brace, returns true and leaves p
            // unchanged. Otherwise the brace is consumed, the base parses, and p is advanced past
            // the first "}," that follows.
            if (p[0] == '{')
            {
                p = p.Substring(1);
                if (!base.DefaultParse(ref p)) return false;
                int end = p.IndexOf("},");
                if (end >= 0)
                    p = p.Substring(end + 2);
            }
            return true;
        }
    }
}
