using System;
using System.IO;

namespace LanriLia.NetworkDataHandlers
{
    /// <summary>
    /// A BinaryWriter for the market-centre wire format: numbers go out in network byte order (big-endian).
    /// </summary>
    public class NetworkBinaryWriter : BinaryWriter
    {
        public NetworkBinaryWriter(Stream output) : base(output)
        {
        }

        private void WriteReversed(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            base.Write(bytes);
        }

        public override void Write(short value)
        {
            WriteReversed(BitConverter.GetBytes(value));
        }

        public override void Write(ushort value)
        {
            WriteReversed(BitConverter.GetBytes(value));
        }

        public override void Write(int value)
        {
            WriteReversed(BitConverter.GetBytes(value));
        }

        public override void Write(uint value)
        {
            WriteReversed(BitConverter.GetBytes(value));
        }

        public override void Write(long value)
        {
            WriteReversed(BitConverter.GetBytes(value));
        }

        public override void Write(double value)
        {
            WriteReversed(BitConverter.GetBytes(value));
        }
    }
}
