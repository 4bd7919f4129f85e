// Replacement of Lidgren.Network's NetBuffer: the bit-packed buffer under NetIncomingMessage and
// NetOutgoingMessage. Written from the calls the game scripts and the PNet replacement make.
// Values are packed bit by bit, least significant bit first, with no alignment between values;
// multi-byte values are little-endian.
using System;
using System.Text;

namespace Lidgren.Network
{
    public class NetBuffer
    {
        byte[] data;
        int lengthBits;
        int positionBits;

        protected NetBuffer(byte[] data, int lengthBits)
        {
            this.data = data ?? new byte[0];
            this.lengthBits = lengthBits;
        }

        /// <summary>The underlying bytes; only the first LengthBytes of them are in use.</summary>
        public byte[] Data { get { return data; } }

        public int LengthBits { get { return lengthBits; } }

        public int LengthBytes { get { return (lengthBits + 7) >> 3; } }

        /// <summary>Read position in bits.</summary>
        public int Position
        {
            get { return positionBits; }
            set { positionBits = value; }
        }

        public int PositionInBytes { get { return positionBits >> 3; } }

        public int RemainingBits { get { return lengthBits - positionBits; } }

        /// <summary>A copy of the used bytes.</summary>
        public byte[] ToArray()
        {
            byte[] copy = new byte[LengthBytes];
            Buffer.BlockCopy(data, 0, copy, 0, copy.Length);
            return copy;
        }

        // ---- raw bits ----

        void EnsureBits(int totalBits)
        {
            int bytes = (totalBits + 7) >> 3;
            if (data.Length < bytes)
            {
                byte[] bigger = new byte[Math.Max(bytes, data.Length * 2 + 4)];
                Buffer.BlockCopy(data, 0, bigger, 0, data.Length);
                data = bigger;
            }
        }

        /// <summary>Appends the low <paramref name="bits"/> bits of value (1..64).</summary>
        protected void WriteBits(ulong value, int bits)
        {
            EnsureBits(lengthBits + bits);
            for (int i = 0; i < bits; i++)
            {
                int bitIndex = lengthBits + i;
                int byteIndex = bitIndex >> 3;
                int shift = bitIndex & 7;
                if (((value >> i) & 1UL) != 0)
                    data[byteIndex] |= (byte)(1 << shift);
                else
                    data[byteIndex] &= (byte)~(1 << shift);
            }
            lengthBits += bits;
        }

        /// <summary>Reads <paramref name="bits"/> bits (1..64) at the read position.</summary>
        protected ulong ReadBits(int bits)
        {
            if (bits > RemainingBits)
                throw new InvalidOperationException("Trying to read " + bits + " bits past the end of the message (" + RemainingBits + " left)");
            ulong value = 0;
            for (int i = 0; i < bits; i++)
            {
                int bitIndex = positionBits + i;
                if ((data[bitIndex >> 3] & (1 << (bitIndex & 7))) != 0)
                    value |= 1UL << i;
            }
            positionBits += bits;
            return value;
        }

        // ---- writes ----

        public void Write(bool value) { WriteBits(value ? 1UL : 0UL, 1); }
        public void Write(byte value) { WriteBits(value, 8); }
        public void Write(sbyte value) { WriteBits((byte)value, 8); }
        public void Write(short value) { WriteBits((ushort)value, 16); }
        public void Write(ushort value) { WriteBits(value, 16); }
        public void Write(int value) { WriteBits((uint)value, 32); }
        public void Write(uint value) { WriteBits(value, 32); }
        public void Write(long value) { WriteBits((ulong)value, 64); }
        public void Write(ulong value) { WriteBits(value, 64); }
        public void Write(float value) { WriteBits((uint)BitConverter.SingleToInt32Bits(value), 32); }
        public void Write(double value) { WriteBits((ulong)BitConverter.DoubleToInt64Bits(value), 64); }

        /// <summary>Writes the bytes as they are, with no length.</summary>
        public void Write(byte[] source)
        {
            if (source == null) return;
            Write(source, 0, source.Length);
        }

        public void Write(byte[] source, int offset, int count)
        {
            for (int i = 0; i < count; i++)
                WriteBits(source[offset + i], 8);
        }

        /// <summary>A string is an Int32 count of UTF-8 bytes, then the bytes; null is written as empty.</summary>
        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Write(bytes.Length);
            Write(bytes);
        }

        /// <summary>Appends all the bits of another buffer.</summary>
        public void Write(NetBuffer other)
        {
            int whole = other.lengthBits >> 3;
            for (int i = 0; i < whole; i++)
                WriteBits(other.data[i], 8);
            int rest = other.lengthBits & 7;
            if (rest > 0)
                WriteBits(other.data[whole], rest);
        }

        /// <summary>
        /// Writes the current time on the shared network clock (NetTime.Now + NetTime.ClockOffset):
        /// a double with high precision, a float without.
        /// </summary>
        public void WriteTime(bool highPrecision)
        {
            WriteTime(NetTime.Now, highPrecision);
        }

        /// <summary>Writes a local NetTime value converted to the shared network clock.</summary>
        public void WriteTime(double localTime, bool highPrecision)
        {
            double shared = localTime + NetTime.ClockOffset;
            if (highPrecision)
                Write(shared);
            else
                Write((float)shared);
        }

        /// <summary>Writes value, clamped to [min, max], as an unsigned integer of numberOfBits bits.</summary>
        public void WriteRangedSingle(float value, float min, float max, int numberOfBits)
        {
            float range = max - min;
            float unit = range <= 0f ? 0f : (value - min) / range;
            if (unit < 0f) unit = 0f;
            if (unit > 1f) unit = 1f;
            if (float.IsNaN(unit)) unit = 0f;
            ulong maxVal = (1UL << numberOfBits) - 1UL;
            WriteBits((ulong)Math.Round(unit * maxVal), numberOfBits);
        }

        // ---- reads ----

        public bool ReadBoolean() { return ReadBits(1) != 0; }
        public byte ReadByte() { return (byte)ReadBits(8); }
        public short ReadInt16() { return (short)(ushort)ReadBits(16); }
        public ushort ReadUInt16() { return (ushort)ReadBits(16); }
        public int ReadInt32() { return (int)(uint)ReadBits(32); }
        public uint ReadUInt32() { return (uint)ReadBits(32); }
        public long ReadInt64() { return (long)ReadBits(64); }
        public float ReadFloat() { return BitConverter.Int32BitsToSingle((int)(uint)ReadBits(32)); }
        public float ReadSingle() { return ReadFloat(); }
        public double ReadDouble() { return BitConverter.Int64BitsToDouble((long)ReadBits(64)); }

        public byte[] ReadBytes(int numberOfBytes)
        {
            if (numberOfBytes < 0 || numberOfBytes * 8 > RemainingBits)
                throw new InvalidOperationException("Trying to read " + numberOfBytes + " bytes past the end of the message");
            byte[] result = new byte[numberOfBytes];
            for (int i = 0; i < numberOfBytes; i++)
                result[i] = (byte)ReadBits(8);
            return result;
        }

        public string ReadString()
        {
            int count = ReadInt32();
            if (count < 0 || count * 8 > RemainingBits)
                throw new InvalidOperationException("Bad string length " + count);
            return Encoding.UTF8.GetString(ReadBytes(count));
        }

        /// <summary>
        /// Reads a time written by WriteTime and returns it as local NetTime (minus NetTime.ClockOffset).
        /// </summary>
        public double ReadTime(bool highPrecision)
        {
            double shared = highPrecision ? ReadDouble() : ReadFloat();
            return shared - NetTime.ClockOffset;
        }

        public float ReadRangedSingle(float min, float max, int numberOfBits)
        {
            ulong maxVal = (1UL << numberOfBits) - 1UL;
            ulong raw = ReadBits(numberOfBits);
            return min + (max - min) * (float)((double)raw / maxVal);
        }
    }
}
