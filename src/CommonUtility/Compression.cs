/*
 * Compresses data into single-entry Zip archives with SharpZipLib and offers holder classes that
 * keep a string or byte array in whichever form is smaller. The stream methods do the real work,
 * while the byte-array and string overloads wrap them in memory streams and UTF-8 encoding. The
 * Content setters of CompressedString and CompressedStringOnHeap compress every value, keep the
 * compressed bytes only when they beat the raw UTF-16 size, and add each instance's sizes to
 * totals shared by all instances of the class.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;



namespace CommonUtility
{
    /// <summary>
    /// Stateless helpers: the byte-array overloads copy through MemoryStreams into the stream
    /// overloads, and the string overloads add UTF-8 encoding on top of those.
    /// </summary>
    public class Compression
    {
        /// <summary>
        /// Copies inStream from its current position to its end, one byte at a time, into a new Zip
        /// entry written to outStream.
        /// </summary>
        public static void Compress(Stream inStream, Stream outStream)
        {
            Param.NotNull(inStream, outStream);
            var outZS = new ZipOutputStream(outStream);
            outZS.SetLevel(5);
            // Every archive holds exactly one entry under this fixed name, and Decompress reads
            // only the first entry, so the name is never checked on the way back.
            var newEntry = new ZipEntry("e");
            outZS.PutNextEntry(newEntry);
            int k;
            while ((k = inStream.ReadByte()) != -1)
            {
                outZS.WriteByte((byte)k);
            }
            // Finish writes the archive's closing records without closing the wrapper, so
            // outStream stays open and the caller can still read it, as the byte-array overload
            // does.
            outZS.Flush();
            outZS.Finish();
        }

        public static void Decompress(Stream inStream, Stream outStream)
        {
            Param.NotNull(inStream, outStream);
            var inZS = new ZipInputStream(inStream);
            // Positions the Zip stream at the data of the first entry; any later entries are
            // ignored.
            inZS.GetNextEntry();
            int k;
            // ReadByte returns -1 at the end of the current entry's data, which ends the copy.
            while ((k = inZS.ReadByte()) != -1)
            {
                outStream.WriteByte((byte)k);
            }
        }

        public static byte[] Compress(byte[] inByteArray)
        {
            Param.NotNull(inByteArray);
            var inStream = new MemoryStream(inByteArray);
            var outStream = new MemoryStream();
            Compress(inStream, outStream);
            // The result is taken before the streams are closed.
            var result = outStream.ToArray();
            inStream.Close();
            outStream.Close();
            return result;
        }

        public static byte[] Decompress(byte[] inByteArray)
        {
            Param.NotNull(inByteArray);
            var inStream = new MemoryStream(inByteArray);
            var outStream = new MemoryStream();
            Decompress(inStream, outStream);
            var result = outStream.ToArray();
            inStream.Close();
            outStream.Close();
            return result;
        }

        /// <summary>
        /// A null string maps to null and an empty string maps to an empty array without building
        /// an archive, so these cases never reach the Zip code.
        /// </summary>
        [ParametersChecked]
        public static byte[] CompressString(string s)
        {
            if (s == null)
            {
                return null;
            }
            if (s.Length == 0)
            {
                return new byte[] { };
            }

            return Compress(Encoding.UTF8.GetBytes(s));
        }

        [ParametersChecked]
        public static string DecompressString(byte[] buff)
        {
            if (buff == null)
            {
                return null;
            }
            // Mirrors CompressString: an empty array is treated as an empty string rather than
            // parsed as an archive.
            if (buff.Length == 0)
            {
                return "";
            }
            var dataBytes = Decompress(buff);
            return Encoding.UTF8.GetString(dataBytes);
        }
    }

    /// <summary>
    /// Keeps a string either as is or as compressed bytes; at most one of the two fields is
    /// non-null after any assignment through Content.
    /// </summary>
    [Serializable]
    public class CompressedString
    {
        public CompressedString()
        {
        }
        public CompressedString(bool enableCompression)
        {
            CompressionEnabled = enableCompression;
        }
        public CompressedString(string content)
        {
            Content = content;
        }
        /// <summary>
        /// Copies both representations; the compressed array is shared by reference with other.
        /// </summary>
        public CompressedString(CompressedString other)
        {
            myContent = other.myContent;
            myCompressedContent = other.myCompressedContent;
        }
        /// <summary>
        /// Assigning null goes through the setter, so this instance's sizes are removed from the
        /// static totals when it is finalized.
        /// </summary>
        ~CompressedString()
        {
            Content = null;
        }

        //content of string
        public string Content
        {
            get
            {
                if (myContent != null)
                {
                    return myContent;
                }
                if (myCompressedContent != null)
                {
                    return Compression.DecompressString(myCompressedContent);
                }
                return null;
            }
            [ParametersChecked]
            set
            {
                // The sizes recorded at the last assignment are subtracted first, so the totals
                // count only the current value.
                BeforeClearContent();
                if (value == null)
                {
                    myContent = null;
                    myCompressedContent = null;
                }
                else
                {
                    var compressed = Compression.CompressString(value);
                    // value.Length * 2 is the string's UTF-16 size; a 3-character string gives a
                    // limit of 6 bytes, which the Zip headers alone exceed, so short strings stay
                    // raw, while long repetitive text is kept compressed.
                    if ((compressed.Length) < (value.Length * 2))
                    {
                        myContent = null;
                        myCompressedContent = compressed;
                    }
                    else
                    {
                        myContent = value;
                        myCompressedContent = null;
                    }
                }
                // The original size is always counted as the UTF-16 size, whichever form is
                // stored.
                myOriginalSize = value != null ? value.Length * 2 : 0;
                myCompressedSize = BytesUsed;
                AfterAssignContent();
            }
        }
        /// <summary>
        /// True only when neither form is stored, which is also the state after assigning null.
        /// </summary>
        public bool IsNull => myContent == null && myCompressedContent == null;

        /// <summary>
        /// Inline bytes used
        /// </summary>
        public long BytesUsed
        {
            get
            {
                // Two bytes per character, matching the threshold used by the setter.
                if (myContent != null)
                    return myContent.Length * 2;
                if (myCompressedContent != null)
                    return myCompressedContent.Length;
                return 0;
            }
        }

        public bool CompressionEnabled
        {
            get
            {
                return !myCompressionDisabled;
            }
            set
            {
                myCompressionDisabled = !value;
            }
        }
        private void BeforeClearContent()
        {
            ourTotalOriginalSize -= myOriginalSize;
            ourTotalCompressedSize -= myCompressedSize;
        }
        private void AfterAssignContent()
        {
            ourTotalOriginalSize += myOriginalSize;
            ourTotalCompressedSize += myCompressedSize;
        }

        /// <summary>
        /// Formats a byte count with a unit, for example 500 gives "500B", 1536 gives "1.5KB" and
        /// 1048576 gives "1MB".
        /// </summary>
        private string ByteCountToString(long cnt)
        {
            if (cnt < 1024)
                return cnt.ToString() + "B";
            if (cnt < (1024 * 1024))
                return ((cnt) / 1024.0d).ToString("####.##") + "KB";
            return ((cnt / (1024.0d * 1024))).ToString("####.##") + "MB";
        }
        private string myContent = null;
        private byte[] myCompressedContent = null;
        private bool myCompressionDisabled = false;
        private long myOriginalSize = 0;
        private long myCompressedSize = 0;

        /// <summary>
        /// Shared by all instances and updated on every Content assignment, including the one made
        /// by the finalizer.
        /// </summary>
        private static long ourTotalOriginalSize = 0;
        private static long ourTotalCompressedSize = 0;
    }

    /// <summary>
    /// Stores a byte array compressed inside a HeapByteArray; unlike the string holders, it keeps
    /// the compressed form even when it is larger.
    /// </summary>
    [Serializable]
    public class CompressedByteArrayOnHeap
    {
        public byte[] Content
        {
            get
            {
                if (myCompressedContent.IsNull)
                {
                    return null;
                }
                return Compression.Decompress(myCompressedContent.Content);
            }
            [ParametersChecked]
            set
            {
                if (value == null)
                {
                    myCompressedContent.Content = null;
                    return;
                }
                // A non-null array, even an empty one, is stored as a full Zip archive.
                myCompressedContent.Content = Compression.Compress(value);
            }
        }
        HeapByteArray myCompressedContent = new HeapByteArray();
    }

    /// <summary>
    /// Applies the same either-or storage rule as CompressedString, but keeps the two forms in
    /// HeapString and HeapByteArray holders.
    /// </summary>
    [Serializable]
    public class CompressedStringOnHeap
    {
        public CompressedStringOnHeap()
        {
        }
        public CompressedStringOnHeap(bool enableCompression)
        {
            CompressionEnabled = enableCompression;
        }
        public CompressedStringOnHeap(string content)
        {
            Content = content;
        }
        public CompressedStringOnHeap(CompressedStringOnHeap other)
        {
            // Copies the value held by each of other's holders into this instance's own holders.
            myContent.Content = other.myContent.Content;
            myCompressedContent.Content = other.myCompressedContent.Content;
        }
        ~CompressedStringOnHeap()
        {
            Content = null;
        }

        //content of string
        public string Content
        {
            get
            {
                if (!myContent.IsNull)
                {
                    return myContent.Content;
                }
                if (!myCompressedContent.IsNull)
                {
                    return Compression.DecompressString(myCompressedContent.Content);
                }
                return null;
            }
            [ParametersChecked]
            set
            {
                BeforeClearContent();
                if (value == null)
                {
                    myContent.Content = null;
                    myCompressedContent.Content = null;
                }
                else
                {
                    var compressed = Compression.CompressString(value);
                    // Same size rule as CompressedString: the compressed bytes are kept only if
                    // they are fewer than two bytes per character.
                    if ((compressed.Length) < (value.Length * 2))
                    {
                        myContent.Content = null;
                        myCompressedContent.Content = compressed;
                    }
                    else
                    {
                        myContent.Content = value;
                        myCompressedContent.Content = null;
                    }
                }
                myOriginalSize = value != null ? value.Length * 2 : 0;
                myCompressedSize = BytesUsed;
                AfterAssignContent();
            }
        }
        public bool IsNull => myContent.IsNull && myCompressedContent.IsNull;

        /// <summary>
        /// Inline bytes used
        /// </summary>
        public long BytesUsed
        {
            get
            {
                // Size values come from the holders' own members.
                if (!myContent.IsNull)
                    return myContent.LengthInBytes;
                if (!myCompressedContent.IsNull)
                    return myCompressedContent.Length;
                return 0;
            }
        }

        public bool CompressionEnabled
        {
            get
            {
                return !myCompressionDisabled;
            }
            set
            {
                myCompressionDisabled = !value;
            }
        }
        private void BeforeClearContent()
        {
            ourTotalOriginalSize -= myOriginalSize;
            ourTotalCompressedSize -= myCompressedSize;
        }
        private void AfterAssignContent()
        {
            ourTotalOriginalSize += myOriginalSize;
            ourTotalCompressedSize += myCompressedSize;
        }

        private string ByteCountToString(long cnt)
        {
            if (cnt < 1024)
                return cnt.ToString() + "B";
            if (cnt < (1024 * 1024))
                return ((cnt) / 1024.0d).ToString("####.##") + "KB";
            return ((cnt / (1024.0d * 1024))).ToString("####.##") + "MB";
        }
        HeapString myContent = new HeapString();
        HeapByteArray myCompressedContent = new HeapByteArray();

        private bool myCompressionDisabled = false;
        private long myOriginalSize = 0;
        private long myCompressedSize = 0;

        private static long ourTotalOriginalSize = 0;
        private static long ourTotalCompressedSize = 0;
    }
}
