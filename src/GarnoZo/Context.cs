using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Runtime.CompilerServices;
using CurlWrapper;
using static CurlWrapper.CurlNative.Easy;
using CurlWrapper.SafeHandles;

namespace GarnoZo
{
    public class Context
    {
        public DataHandler dataHandler;

        public Guid id;

        public bool multi;

        public bool raw;

        public bool compress;

        public bool for_datasets;

        public TextWriter? debug_stream;

        public TextWriter? warning_stream;

        public SafeSlistHandle? headers;

        public SafeSlistHandle? resolve;

        public SafeEasyHandle easy;

        public bool completed;

        public List<byte> partialLine = new();

        public List<byte[]> lines = new();

        public Context()
        {
            dataHandler = ((data, size, nmemb, userdata) =>
            {
                // Incoming buffers may be of any size. The whole buffer is appended to partialLine; each time a \n is found,
                // everything before it is moved out as one complete line into lines, and the rest stays in partialLine.
                var cb = (int)size * (int)nmemb;
                // size times nmemb is the chunk length libcurl passed, e.g. 1 × 16384 gives 16384
                // bytes copied.
                var buf = new byte[cb];
                System.Runtime.InteropServices.Marshal.Copy(data, buf, 0, cb);

                partialLine.AddRange(buf);

                int index;
                // Loops because one chunk can hold several newlines; bytes after the last one wait
                // in partialLine for the next chunk, so a final line without \n is never moved to
                // lines.
                while ((index = partialLine.IndexOf(0x0A)) != -1)
                {
                    // The \n itself is dropped; a \r before it is kept.
                    var buffer = partialLine.GetRange(0, index).ToArray();
                    lines.Add(buffer);
                    partialLine = partialLine.GetRange(index + 1, partialLine.Count - index - 1);
                }

                // Returning the full count tells libcurl every byte was taken; any other value
                // makes it abort the transfer.
                return (UIntPtr)cb;
            });
        }
    }
}
