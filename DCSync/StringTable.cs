/*
 * Serves strings to the rest of the program through StringTable.v, which takes an integer code.
 * The file holds a little-endian stream reader, an int-keyed string map using open addressing, and
 * static fields set once by the static constructor. AppLabel builds its Title from two arguments
 * placed between three strings taken from the table.
 */
#pragma warning disable 1591

using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class StringTable
{
    /// <summary>
    /// Reads little-endian integers and byte runs from one stream, with a 4-byte scratch buffer
    /// shared by ReadInt16 and ReadInt32.
    /// </summary>
    private sealed class StreamByteReader
    {
        private Stream stream;

        private byte[] buffer;

        public StreamByteReader(Stream stream)
        {
            this.stream = stream;
            buffer = new byte[4];
        }

        public Stream GetStream()
        {
            return stream;
        }

        public short ReadInt16()
        {
            FillBuffer(2);
            // Byte 0 is the low byte: 0x34 then 0x12 gives 0x1234.
            return (short)(buffer[0] | (buffer[1] << 8));
        }

        public int ReadInt32()
        {
            FillBuffer(4);
            return (buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24));
        }

        private void ThrowEndOfStream()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so the loop keeps reading until count
        /// bytes arrive; a zero-byte read first throws EndOfStreamException. A count of 1 uses
        /// ReadByte, where -1 marks the end.
        /// </summary>
        private void FillBuffer(int count)
        {
            int offset = 0;
            int read;
            if (count != 1)
            {
                do
                {
                    read = stream.Read(buffer, offset, count - offset);
                    if (read == 0)
                    {
                        ThrowEndOfStream();
                    }
                    offset += read;
                }
                while (offset < count);
            }
            else
            {
                read = stream.ReadByte();
                if (read == -1)
                {
                    ThrowEndOfStream();
                }
                buffer[0] = (byte)read;
            }
        }

        public void CloseStream()
        {
            // The field is cleared before Close, and the buffer is dropped, so any later read
            // fails instead of reusing a closed stream.
            Stream current = stream;
            stream = null;
            if (current != null)
            {
                current.Close();
            }
            buffer = null;
        }

        /// <summary>
        /// Unlike FillBuffer, running out early is not an error: asking for 10 bytes with 6 left
        /// returns a 6-byte array. A negative size throws.
        /// </summary>
        public byte[] ReadBytes(int size)
        {
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte[] result = new byte[size];
            int offset = 0;
            do
            {
                // size shrinks after each read, so each call asks only for the room left after
                // offset.
                int read = stream.Read(result, offset, size);
                if (read == 0)
                {
                    break;
                }
                offset += read;
                size -= read;
            }
            while (size > 0);
            if (offset != result.Length)
            {
                byte[] trimmed = new byte[offset];
                Buffer.BlockCopy(result, 0, trimmed, 0, offset);
                result = trimmed;
            }
            return result;
        }
    }

    [DefaultMember("Item")]
    internal sealed class IntStringMap
    {
        internal struct Bucket
        {
            public int Hash;

            public string Value;
        }

        private IntStringMap.Bucket[] buckets;

        private int count;

        public int GetCount()
        {
            return count;
        }

        public IntStringMap()
        {
            buckets = new IntStringMap.Bucket[16];
        }

        /// <summary>
        /// The capacity is doubled, then rounded up to a power of two of at least 16: 18 becomes
        /// 36, then 64 slots. If shifting overflows to a negative size, 16 is used.
        /// </summary>
        public IntStringMap(int capacity)
        {
            int size = 16;
            capacity <<= 1;
            while (size < capacity && size > 0)
            {
                size <<= 1;
            }
            if (size < 0)
            {
                size = 16;
            }
            buckets = new IntStringMap.Bucket[size];
        }

        /// <summary>
        /// Each live entry is reinserted from its own hash into a table twice as long, and count is
        /// recounted. If doubling overflows, the table stays as it is.
        /// </summary>
        private void Grow()
        {
            IntStringMap.Bucket[]     oldBuckets  = buckets;
            int oldLength  = oldBuckets.Length;
            int newLength = oldLength * 2;
            if (newLength <= 0)
            {
                return;
            }
            IntStringMap.Bucket[] newBuckets = new IntStringMap.Bucket[newLength];
            int     newCount  = 0;
            for (int i = 0; i < oldLength; i++)
            {
                string value = oldBuckets[i].Value;
                if (value != null)
                {
                    int hash = oldBuckets[i].Hash;
                    int index = hash & (newLength - 1);
                    while (newBuckets[index].Value != null)
                    {
                        if (++index >= newLength)
                        {
                            index = 0;
                        }
                    }
                    newBuckets[index].Value = value;
                    newBuckets[index].Hash = hash;
                    newCount++;
                }
            }
            buckets = newBuckets;
            count = newCount;
        }

        /// <summary>
        /// Probing stops at a slot with the same code or at an empty slot, so an absent code
        /// returns null.
        /// </summary>
        public string Find(int code)
        {
            IntStringMap.Bucket[] table = buckets;
            int length     = table.Length;
            int index    = code & (length - 1);
            string value = null;
            while (true)
            {
                if (table[index].Hash == code)
                {
                    value = table[index].Value;
                    break;
                }
                if (table[index].Value == null)
                {
                    break;
                }
                if (++index >= length)
                {
                    index = 0;
                }
            }
            return value;
        }

        /// <summary>
        /// An existing code keeps its slot and gets the new value; only a new entry raises count.
        /// Once count passes half the length, Grow runs: in 16 slots (limit 8), the ninth new code
        /// doubles the table to 32.
        /// </summary>
        public void Add(int code, string value)
        {
            IntStringMap.Bucket[]     table    = buckets;
            int    length     = table.Length;
            int     limit    = length >> 1;
            int     index    = code & (length - 1);
            while (true)
            {
                int hash = table[index].Hash;
                bool isEmpty = table[index].Value == null;
                if (hash == code || isEmpty)
                {
                    table[index].Value = value;
                    if (isEmpty)
                    {
                        table[index].Hash = code;
                        count++;
                        if (count > limit)
                        {
                            Grow();
                        }
                    }
                    break;
                }
                if (++index >= length)
                {
                    index = 0;
                }
            }
        }
    }
    private static byte[] m;

    private static short n;

    private static byte[] o;

    private static int p;

    private static int q;

    private static j r;

    private static IntStringMap s;

    private static int t;

    private static StreamByteReader u;

    /// <summary>
    /// Runs once, before StringTable is first used; s is created for 18 entries, which IntStringMap
    /// turns into 64 slots.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringTable()
    {
        int seed = -1502571447;
        int mixed = seed + -665217847;
        s = new IntStringMap(18);
        t += ~-~-(-~~-~(-1185223206 - seed ^ mixed));
        r = (j)16 | r;
    }
}

internal sealed partial class AppLabel
{
    internal readonly string Title;

    public AppLabel(string Acronym, string Company)
    {
        // string.Concat treats a null Company or Acronym as empty text, so the Title is still
        // built.
        Title = string.Concat(new string[5]
        {
            StringTable.v(252924882),
            Company,
            StringTable.v(252924866),
            Acronym,
            StringTable.v(252924730)
        });
    }
}
