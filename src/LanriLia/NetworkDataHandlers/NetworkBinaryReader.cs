using System;
using System.IO;

namespace LanriLia.NetworkDataHandlers
{
    /// <summary>
    /// A BinaryReader for the market-centre wire format: numbers come in network byte order (big-endian).
    /// The *Native methods read the machine's own order, as BinaryReader does.
    /// </summary>
    public class NetworkBinaryReader : BinaryReader
    {
        public NetworkBinaryReader(Stream input) : base(input)
        {
        }

        private byte[] ReadReversed(int count)
        {
            byte[] bytes = base.ReadBytes(count);
            if (bytes.Length < count)
                throw new EndOfStreamException();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        public override short ReadInt16()
        {
            return BitConverter.ToInt16(ReadReversed(2), 0);
        }

        public override ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(ReadReversed(2), 0);
        }

        public override int ReadInt32()
        {
            return BitConverter.ToInt32(ReadReversed(4), 0);
        }

        public override uint ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadReversed(4), 0);
        }

        public override long ReadInt64()
        {
            return BitConverter.ToInt64(ReadReversed(8), 0);
        }

        public override double ReadDouble()
        {
            return BitConverter.ToDouble(ReadReversed(8), 0);
        }

        public short ReadInt16Native()
        {
            return base.ReadInt16();
        }

        public int ReadInt32Native()
        {
            return base.ReadInt32();
        }

        public long ReadInt64Native()
        {
            return base.ReadInt64();
        }

        public double ReadDoubleNative()
        {
            return base.ReadDouble();
        }
    }
}
