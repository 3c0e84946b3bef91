#pragma warning disable 1591

using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class StringTable
{
    /// <summary>
    /// Reads little-endian integers from a stream and throws EndOfStreamException when the stream
    /// ends before the value is complete.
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
            // Low byte first: bytes 0x34, 0x12 give 0x1234.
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

        private void FillBuffer(int count)
        {
            int num = 0;
            int num2;
            if (count != 1)
            {
                do
                {
                    // Read may return fewer bytes than asked, so the loop keeps filling from the
                    // current offset until count is reached.
                    num2 = stream.Read(buffer, num, count - num);
                    if (num2 == 0)
                    {
                        ThrowEndOfStream();
                    }
                    num += num2;
                }
                while (num < count);
            }
            else
            {
                num2 = stream.ReadByte();
                if (num2 == -1)
                {
                    ThrowEndOfStream();
                }
                buffer[0] = (byte)num2;
            }
        }

        public void CloseStream()
        {
            Stream current = stream;
            stream = null;
            if (current != null)
            {
                current.Close();
            }
            // Later reads after closing fail because both the stream and buffer are gone.
            buffer = null;
        }

        public byte[] ReadBytes(int size)
        {
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte[] array = new byte[size];
            int offset = 0;
            // Unlike FillBuffer, a short stream is not an error: the result is trimmed to the
            // bytes actually read.
            do
            {
                int num = stream.Read(array, offset, size);
                if (num == 0)
                {
                    break;
                }
                offset += num;
                size -= num;
            }
            while (size > 0);
            if (offset != array.Length)
            {
                byte[] array2 = new byte[offset];
                Buffer.BlockCopy(array, 0, array2, 0, offset);
                array = array2;
            }
            return array;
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

        public IntStringMap(int capacity)
        {
            // Starts at twice the capacity so the table stays at most half full; 18 becomes 36,
            // rounded up to 64. If doubling overflows, it falls back to 16.
            int num = 16;
            capacity <<= 1;
            while (num < capacity && num > 0)
            {
                num <<= 1;
            }
            if (num < 0)
            {
                num = 16;
            }
            buckets = new IntStringMap.Bucket[num];
        }

        private void Grow()
        {
            IntStringMap.Bucket[]     array  = buckets;
            int num  = array.Length;
            int num2 = num * 2;
            // Once doubling would overflow, the table stops growing and stays as it is.
            if (num2 <= 0)
            {
                return;
            }
            IntStringMap.Bucket[] array2 = new IntStringMap.Bucket[num2];
            int     num3  = 0;
            for (int i = 0; i < num; i++)
            {
                string text = array[i].Value;
                if (text != null)
                {
                    int hash = array[i].Hash;
                    int num4 = hash & (num2 - 1);
                    // Linear probing that wraps to slot 0; entries are reinserted since their
                    // start slot depends on the new length.
                    while (array2[num4].Value != null)
                    {
                        if (++num4 >= num2)
                        {
                            num4 = 0;
                        }
                    }
                    array2[num4].Value = text;
                    array2[num4].Hash = hash;
                    num3++;
                }
            }
            buckets = array2;
            count = num3;
        }

        public string Find(int code)
        {
            IntStringMap.Bucket[] array = buckets;
            int num     = array.Length;
            int num2    = code & (num - 1);
            string text = null;
            while (true)
            {
                // A bucket matches on its code alone, so an empty slot whose stored code is 0 also
                // ends the search, returning null for Find(0).
                if (array[num2].Hash == code)
                {
                    text = array[num2].Value;
                    break;
                }
                // An empty slot ends the probe; lookups rely on there always being one, which the
                // half-full rule keeps true.
                if (array[num2].Value == null)
                {
                    break;
                }
                if (++num2 >= num)
                {
                    num2 = 0;
                }
            }
            return text;
        }

        public void Add(int code, string value)
        {
            IntStringMap.Bucket[]     array    = buckets;
            int    num     = array.Length;
            int     num2    = num >> 1;
            int     num3    = code & (num - 1);
            while (true)
            {
                int hash = array[num3].Hash;
                bool flag = array[num3].Value == null;
                // An existing code has its value replaced without changing count; only a new slot
                // counts and can trigger growth.
                if (hash == code || flag)
                {
                    array[num3].Value = value;
                    if (flag)
                    {
                        array[num3].Hash = code;
                        count++;
                        // Growth happens once more than half the slots are used, e.g. the 9th
                        // entry in a 16-slot table.
                        if (count > num2)
                        {
                            Grow();
                        }
                    }
                    break;
                }
                if (++num3 >= num)
                {
                    num3 = 0;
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringTable()
    {
        int seed = -1502571447;
        int mixed = seed + -665217847;
        // Sized for 18 entries, giving a 64-slot table.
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
