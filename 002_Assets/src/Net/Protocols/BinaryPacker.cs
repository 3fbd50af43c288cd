/*
 * Serializes values into an in-memory byte stream in little-endian order. The protocol classes
 * fill it through PackU32 and PackMembers, then copy it out with GetBuffer. Numeric values wider
 * than a byte pass through Write, which reverses their bytes on big-endian machines. Strings and
 * arrays carry an int32 count before their content.
 */
using System;
using System.IO;
using System.Text;

namespace TELRELIN.Network
{
    /// <summary>
    /// 二进制打包: 小端序, 字符串为长度(int32)+UTF-8, 数组为个数(int32)+元素
    /// </summary>
    public class BinaryPacker
    {
        private MemoryStream m_Stream = new MemoryStream();

        public byte[] GetBuffer()
        {
            // ToArray copies only the bytes written, not the stream's spare capacity.
            return m_Stream.ToArray();
        }

        private void Write(byte[] bytes)
        {
            // BitConverter follows the machine's byte order; reversing on big-endian hosts gives
            // the same output everywhere, e.g. int32 1 is always 01 00 00 00.
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            m_Stream.Write(bytes, 0, bytes.Length);
        }

        public void PackU32(uint value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Pack_byte(byte value)
        {
            m_Stream.WriteByte(value);
        }

        public void Pack_boolean(bool value)
        {
            m_Stream.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void Pack_int32(int value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Pack_uint32(uint value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Pack_int64(long value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Pack_uint64(ulong value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Pack_float(float value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Pack_string(string value)
        {
            // The prefix counts UTF-8 bytes, not characters: "é" packs as length 2 followed by 2
            // bytes. Null packs like an empty string.
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Pack_int32(bytes.Length);
            // Text bytes are written directly, not through Write, because their order must not be
            // reversed.
            m_Stream.Write(bytes, 0, bytes.Length);
        }

        public void PackArray(byte[] array)
        {
            // A null array and an empty one both pack as count 0, so the reader cannot tell them
            // apart.
            Pack_int32(array == null ? 0 : array.Length);
            if (array != null)
                m_Stream.Write(array, 0, array.Length);
        }

        public void PackArray(int[] array)
        {
            Pack_int32(array == null ? 0 : array.Length);
            if (array != null)
                foreach (int value in array)
                    Pack_int32(value);
        }

        public void PackArray(uint[] array)
        {
            Pack_int32(array == null ? 0 : array.Length);
            if (array != null)
                foreach (uint value in array)
                    Pack_uint32(value);
        }

        public void PackArray(long[] array)
        {
            Pack_int32(array == null ? 0 : array.Length);
            if (array != null)
                foreach (long value in array)
                    Pack_int64(value);
        }

        public void PackArray(string[] array)
        {
            Pack_int32(array == null ? 0 : array.Length);
            if (array != null)
                foreach (string value in array)
                    Pack_string(value);
        }

        /// <summary>
        /// 协议数组: 元素只打包成员, 不含编号
        /// </summary>
        public void PackArray(ProtocolBase[] array)
        {
            // Elements are packed without their protocol IDs, so the reader must already know the
            // element type.
            Pack_int32(array == null ? 0 : array.Length);
            if (array != null)
                foreach (ProtocolBase value in array)
                    PackProtocolBase(value, false);
        }

        /// <summary>
        /// 协议成员: packID 为 true 时先打包编号; 空成员按默认值打包
        /// </summary>
        public void PackProtocolBase<T>(T value, bool packID = false) where T : ProtocolBase, new()
        {
            // A null value is replaced by a new T, so its default members still fill that entry in
            // the stream.
            if (value == null)
                value = new T();
            if (packID)
                PackU32((uint)value.ID);

            // PackMembers takes the packer by ref, and this cannot be passed by ref, so a local
            // copy of the reference is used; both refer to the same stream.
            BinaryPacker packer = this;
            value.PackMembers(ref packer);
        }
    }
}
