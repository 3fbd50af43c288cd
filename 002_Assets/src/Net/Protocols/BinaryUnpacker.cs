/*
 * Reads values back out of a byte array in sequence, using one cursor, Index, that every read
 * moves forward, so callers must call the getters in exactly the order the fields were written.
 * Fixed-size numbers go through Read, which checks bounds, copies the bytes and reverses them on
 * big-endian hosts so the data is always read as little-endian. Strings and arrays first read a
 * 32-bit length or count and then their payload. Protocol objects are rebuilt by GetProtocolBase,
 * which passes this same unpacker to the object's UnpackMembers so nested reads continue from the
 * shared cursor.
 */
using System;
using System.Text;

namespace TELRELIN.Network
{
    /// <summary>
    /// 二进制解包, 与 BinaryPacker 对应
    /// </summary>
    public class BinaryUnpacker
    {
        private byte[] m_Buffer;

        /// <summary>
        /// 已读到的位置
        /// </summary>
        public int Index;

        public BinaryUnpacker(byte[] buffer)
        {
            // A null buffer becomes an empty array, so a later read throws
            // IndexOutOfRangeException instead of failing on null.
            m_Buffer = buffer ?? new byte[0];
            Index = 0;
        }

        private byte[] Read(int count)
        {
            // Rejects negative counts and any read that would pass the end; for example, with 10
            // bytes and Index 8, Read(4) throws while Read(2) succeeds and leaves Index at 10.
            if (count < 0 || Index + count > m_Buffer.Length)
                throw new IndexOutOfRangeException("BinaryUnpacker: read past end of data");

            byte[] bytes = new byte[count];
            Array.Copy(m_Buffer, Index, bytes, 0, count);
            Index += count;
            // Bytes are taken as little-endian, so on a big-endian host they are reversed before
            // BitConverter sees them; for example, 01 00 00 00 always yields 1.
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        public uint GetU32()
        {
            return BitConverter.ToUInt32(Read(4), 0);
        }

        public byte Get_byte()
        {
            return Read(1)[0];
        }

        public bool Get_boolean()
        {
            return Read(1)[0] != 0;
        }

        public int Get_int32()
        {
            return BitConverter.ToInt32(Read(4), 0);
        }

        public uint Get_uint32()
        {
            return BitConverter.ToUInt32(Read(4), 0);
        }

        public long Get_int64()
        {
            return BitConverter.ToInt64(Read(8), 0);
        }

        public ulong Get_uint64()
        {
            return BitConverter.ToUInt64(Read(8), 0);
        }

        public float Get_float()
        {
            return BitConverter.ToSingle(Read(4), 0);
        }

        public string Get_string()
        {
            // A string is a 32-bit byte length followed by that many UTF-8 bytes; for example, 03
            // 00 00 00 61 62 63 gives "abc" and moves Index forward by 7.
            int length = Get_int32();
            if (length < 0 || Index + length > m_Buffer.Length)
                throw new IndexOutOfRangeException("BinaryUnpacker: read past end of data");

            // The text bytes are decoded in place and never reversed, because byte order only
            // applies to the numeric prefix.
            string value = Encoding.UTF8.GetString(m_Buffer, Index, length);
            Index += length;
            return value;
        }

        private int GetCount()
        {
            int count = Get_int32();
            // Rejects a count larger than the bytes left after the count itself; for example, with
            // 10 bytes and Index 4 once the count is read, a count of 7 throws.
            if (count < 0 || count > m_Buffer.Length - Index)
                throw new IndexOutOfRangeException("BinaryUnpacker: bad array length");
            return count;
        }

        public byte[] GetArray_byte()
        {
            int count = GetCount();
            byte[] array = new byte[count];
            Array.Copy(m_Buffer, Index, array, 0, count);
            Index += count;
            return array;
        }

        public int[] GetArray_int32()
        {
            int[] array = new int[GetCount()];
            for (int i = 0; i < array.Length; ++i)
                array[i] = Get_int32();
            return array;
        }

        public uint[] GetArray_uint32()
        {
            uint[] array = new uint[GetCount()];
            for (int i = 0; i < array.Length; ++i)
                array[i] = Get_uint32();
            return array;
        }

        public long[] GetArray_int64()
        {
            long[] array = new long[GetCount()];
            for (int i = 0; i < array.Length; ++i)
                array[i] = Get_int64();
            return array;
        }

        public string[] GetArray_string()
        {
            string[] array = new string[GetCount()];
            for (int i = 0; i < array.Length; ++i)
                array[i] = Get_string();
            return array;
        }

        /// <summary>
        /// 协议数组: 元素只含成员, 不含编号
        /// </summary>
        public T[] GetArray_ProtocolBase<T>() where T : ProtocolBase, new()
        {
            // Only a negative count is rejected here; each element's reads still go through the
            // bounded getters.
            int count = Get_int32();
            if (count < 0)
                throw new IndexOutOfRangeException("BinaryUnpacker: bad array length");

            T[] array = new T[count];
            for (int i = 0; i < array.Length; ++i)
                array[i] = GetProtocolBase<T>(false);
            return array;
        }

        /// <summary>
        /// 协议成员: unpackID 为 true 时先读编号
        /// </summary>
        public T GetProtocolBase<T>(bool unpackID = false) where T : ProtocolBase, new()
        {
            T value = new T();
            if (unpackID)
                value.ID = (ProtocolID)GetU32();

            // A ref argument cannot be this, so a local copy of the reference is passed; it points
            // to the same object, so the element's reads move this unpacker's Index forward.
            BinaryUnpacker unpacker = this;
            value.UnpackMembers(ref unpacker);
            return value;
        }
    }
}
