/*
 * Buffers binary request content written through Writer, then frames it for sending. GetContent
 * closes the writer and returns the bytes prefixed with their length.
 */
using System;
using System.IO;

namespace DalleZo.Avalanche.Authentication
{
	/// <summary>
    /// Collects the content of an HTTP POST request
	/// </summary>
	internal class DataSender
	{
		public DataSender()
		{
            myStream = new MemoryStream(100);
            myWriter = new BinaryWriter(myStream);
		}

        /// <summary>
        /// All writes must come before this call, since it closes the writer. The prefix is four
        /// bytes, most significant first, so 300 bytes of content get the prefix 00 00 01 2C.
        /// </summary>
        public byte[] GetContent()
        {
            myWriter.Close();
            byte[] content = myStream.ToArray();
            int length = content.Length;

            byte[] serverRequest = new byte[length + 4];
            Array.Copy(content, 0, serverRequest, 4, length);
            serverRequest[0] = (byte) (length >> 24 & 0xFF);
            serverRequest[1] = (byte) (length >> 16 & 0xFF);
            serverRequest[2] = (byte) (length >> 8 & 0xFF);
            serverRequest[3] = (byte) ((length) & 0xFF);
            return serverRequest;
        }

        public BinaryWriter Writer
		{
			get
			{
				return myWriter;
			}
		}

        private MemoryStream myStream;
		private BinaryWriter myWriter;
	}
}
