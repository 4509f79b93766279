/*
 * Compresses and restores data in zip format for streams, byte arrays, UTF-8 strings, files and
 * whole folders. Single-stream data is written as one zip entry with SharpZipLib, and Extract
 * reads back the first entry; the byte, string and file helpers are layers over these two. Folder
 * archives use System.IO.Compression.ZipFile instead. The Encoded variants XOR every byte of the
 * compressed form with one fixed constant. Because XOR with the same value undoes itself, one
 * routine serves both directions. File-level functions remove an existing destination first, catch
 * every exception, report it through DebugUtil and return false.
 */
using System;
using System.IO;
using System.Text;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;

namespace CU.Core
{
    //==============================================================
    // CoreCompress
    //--------------------------------------------------------------
    public static class CoreCompress
    {
        // public: ----------------------------------
        public static void Compress(Stream inStream, Stream outStream)
        {
            // The zip stream wraps outStream and is finished but not closed here. This leaves the
            // underlying stream usable afterwards, which CompressBytes relies on when it copies
            // the result out.
            var zipStream = new ZipOutputStream(outStream);

            // Deflate levels run from 0 (store only) to 9 (smallest output); 5 trades speed
            // against size.
            zipStream.SetLevel(5);

            // Extract never checks this name; it simply takes the first entry, so any name
            // round-trips.
            var entry = new ZipEntry("e");
            zipStream.PutNextEntry(entry);

            {
                int readChar;
                // Copies one byte at a time until ReadByte signals end of input with -1.
                while((readChar = inStream.ReadByte()) != -1)
                    zipStream.WriteByte((byte)(readChar));
            }
            zipStream.Flush();
            // Finish writes the zip central directory. Without it the archive is incomplete and
            // cannot be read back.
            zipStream.Finish();
        }

        //--------------------------------------------------------------
        public static void Extract(Stream inStream, Stream outStream)
        {
            var zipStream = new ZipInputStream(inStream);

            // Positions the reader at the first entry; any later entries are ignored.
            zipStream.GetNextEntry();

            int readChar;
            while((readChar = zipStream.ReadByte()) != -1)
                outStream.WriteByte((byte)(readChar));
        }

        //--------------------------------------------------------------
        public static byte[] CompressBytes(byte[] inByteArray)
        {
            var inStream =  new MemoryStream(inByteArray);
            var outStream = new MemoryStream();

            Compress(inStream, outStream);

            // The compressed bytes are taken only after Compress has finished the archive, so the
            // array holds a complete zip.
            byte[] outByteArray = outStream.ToArray();

            inStream.Close();
            outStream.Close();

            return outByteArray;
        }

        //--------------------------------------------------------------
        public static byte[] ExtractBytes(byte[] inByteArray)
        {
            var inStream =  new MemoryStream(inByteArray);
            var outStream = new MemoryStream();

            Extract(inStream, outStream);

            var outByteArray = outStream.ToArray();

            inStream.Close();
            outStream.Close();

            return outByteArray;
        }

        //--------------------------------------------------------------
        public static byte[] CompressString(string s)
        {
            // Null maps to null, and an empty string maps to an empty array rather than to a zip
            // of nothing. ExtractString reverses both cases, so null, "" and ordinary text all
            // round-trip.
            if (s == null)
                return null;

            if (s == "")
                return new byte[] {};

            return CompressBytes(Encoding.UTF8.GetBytes(s));
        }

        //--------------------------------------------------------------
        public static string ExtractString(byte[] buff)
        {
            if (buff == null)
                return null;

            // Mirrors CompressString: an empty buffer is never passed to the zip reader and comes
            // back as "".
            if (buff.Length == 0)
                return "";

            return Encoding.UTF8.GetString(ExtractBytes(buff));
        }

        //--------------------------------------------------------------
        public static bool CompressFile(string srcFilePath, string dstFilePath)
        {
            try
            {
                // The old destination is deleted before the source is read. If reading or
                // compressing then fails, the old file is already gone and nothing replaces it.
                if (File.Exists(dstFilePath))
                    File.Delete(dstFilePath);

                var srcBytes = File.ReadAllBytes(srcFilePath);
                var dstBytes = CompressBytes(srcBytes);

                File.WriteAllBytes(dstFilePath, dstBytes);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        //--------------------------------------------------------------
        public static bool ExtractFile(string srcFilePath, string dstFilePath)
        {
            try
            {
                if (File.Exists(dstFilePath))
                    File.Delete(dstFilePath);

                var srcBytes = File.ReadAllBytes(srcFilePath);
                var dstBytes = ExtractBytes(srcBytes);

                File.WriteAllBytes(dstFilePath, dstBytes);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        //--------------------------------------------------------------
        public static bool CompressTextFile(string srcFilePath, string dstFilePath)
        {
            try
            {
                if (File.Exists(dstFilePath))
                    File.Delete(dstFilePath);

                // srcBytes holds the file's text here, decoded by File.ReadAllText. CompressString
                // then re-encodes it as UTF-8, so an empty file produces an empty output file.
                var srcBytes = File.ReadAllText(srcFilePath);
                var dstBytes = CompressString(srcBytes);

                File.WriteAllBytes(dstFilePath, dstBytes);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        //--------------------------------------------------------------
        public static bool ExtractTextFile(string srcFilePath, string dstFilePath)
        {
            try
            {
                if (File.Exists(dstFilePath))
                    File.Delete(dstFilePath);

                var srcBytes = File.ReadAllBytes(srcFilePath);
                var text = ExtractString(srcBytes);

                // File.WriteAllText writes the restored text as UTF-8.
                File.WriteAllText(dstFilePath, text);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        // folder archiving functions -------------
        // use .NET 4.5 ZipFile class - 
        // https://msdn.microsoft.com/en-us/library/ms404280.aspx
        //--------------------------------------------------------------
        public static bool CompressFolder(string srcFolderPath, string dstFilePath)
        {
            try
            {
                if (File.Exists(dstFilePath))
                    File.Delete(dstFilePath);

                // ZipFile.CreateFromDirectory throws if the archive file already exists, which is
                // why any existing one is deleted just above.
                System.IO.Compression.ZipFile.CreateFromDirectory(srcFolderPath, dstFilePath);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        //--------------------------------------------------------------
        public static bool ExtractFolder(string srcArchiveFilePath, string dstFolderPath)
        {
            try
            {
                // The whole destination folder is deleted recursively, because ExtractToDirectory
                // throws on files that already exist. Anything previously in that folder is lost.
                if (Directory.Exists(dstFolderPath))
                    Directory.Delete(dstFolderPath, true);

                System.IO.Compression.ZipFile.ExtractToDirectory(srcArchiveFilePath, dstFolderPath);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        // Encode/Decode functions. It isn't compression functions. 
        // Its purpose to prevent viewing or editing compress data.
        //--------------------------------------------------------------
        public static bool EncodedCompressFile(string srcFilePath, string dstFilePath) 
        {
            try
            {
                if (File.Exists(dstFilePath))
                    File.Delete(dstFilePath);

                var srcBytes = File.ReadAllBytes(srcFilePath);

                var cmpBytes = CompressBytes(srcBytes);
                // Scrambles the compressed bytes in place; compression happens first, so the XOR
                // is applied to zip data, not to the source.
                encodeBytes(cmpBytes);

                File.WriteAllBytes(dstFilePath, cmpBytes);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        //--------------------------------------------------------------
        public static bool EncodedExtractFile(string srcFilePath, string dstFilePath) 
        {
            try
            {
                if (File.Exists(dstFilePath))
                    File.Delete(dstFilePath);

                var cmpBytes = File.ReadAllBytes(srcFilePath);

                // Steps run in reverse of EncodedCompressFile: undo the XOR in place first, then
                // unzip.
                decodeBytes(cmpBytes);
                var extBytes = ExtractBytes(cmpBytes);

                File.WriteAllBytes(dstFilePath, extBytes);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        //--------------------------------------------------------------
        public static bool EncodedCompressFolder(string srcFolderPath, string dstFilePath) 
        {
            try
            {
                // Path.GetTempFileName creates an empty file. CompressFolder deletes it before
                // writing, so ZipFile does not hit an existing file.
                var tempPath = Path.GetTempFileName();

                if(!CompressFolder(srcFolderPath, tempPath))
                    return false;

                // XORs the temporary archive into the destination; the temporary file is then
                // removed.
                var res = encodeFile(tempPath, dstFilePath);

                File.Delete(tempPath);

                return res;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        //--------------------------------------------------------------
        public static bool EncodedExtractFolder(string srcFilePath, string dstFolderPath)
        {
            try
            {
                var tempPath = Path.GetTempFileName();

                // Restores the plain zip into a temporary file, then unpacks that with
                // ExtractFolder.
                if(!decodeFile(srcFilePath, tempPath))
                    return false;

                var res = ExtractFolder(tempPath, dstFolderPath);

                File.Delete(tempPath);

                return res;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        // private: ---------------------------------
        //--------------------------------------------------------------
        private static void encodeBytes(byte[] bytes)
        {
            xorBytes(bytes, DefaultXorValue);
        }

        //--------------------------------------------------------------
        private static void decodeBytes(byte[] bytes)
        {
            xorBytes(bytes, DefaultXorValue); // symmetrical XOR operation
        }

        //--------------------------------------------------------------
        private static bool encodeFile(string srcFilePath, string dstFilePath)
        {
            return xorFile(srcFilePath, dstFilePath, DefaultXorValue);
        }

        //--------------------------------------------------------------
        private static bool decodeFile(string srcFilePath, string dstFilePath)
        {
            return xorFile(srcFilePath, dstFilePath, DefaultXorValue); // symmetrical XOR operation
        }

        //--------------------------------------------------------------
        private static void xorBytes(byte[] bytes, byte xorValue)
        {
            for(int i = 0; i < bytes.Length; i++)
            {
                // Example with the default value 130 (binary 10000010): byte 3 becomes 129, and
                // 129 XOR 130 gives 3 again.
                bytes[i] = (byte)(bytes[i] ^ xorValue);
            }
        }

        //--------------------------------------------------------------
        private static bool xorFile(string srcFilePath, string dstFilePath, byte xorValue)
        {
            try
            {
                // A null destination makes the XOR rewrite the source file in place.
                if(dstFilePath == null)
                    dstFilePath = srcFilePath;

                var tempBytes = File.ReadAllBytes(srcFilePath);

                xorBytes(tempBytes, xorValue);

                File.WriteAllBytes(dstFilePath, tempBytes);

                return true;
            }
            catch (Exception exc)
            {
                DebugUtil.ReportException(exc);
                return false;
            }
        }

        // test functions -----------------------------
        //--------------------------------------------------------------
        private static bool isEqual(byte[] x, byte[] y)
        {
            var xcv = CoreArrayView.Construct(x);
            var ycv = CoreArrayView.Construct(y);
            return CoreArrayView.IsEqual(xcv, ycv);
        }

        //--------------------------------------------------------------
        private static byte[] getTestBytes()
        {
            // Builds 4000 bytes: the pattern 1,2,3,4 repeated 1000 times.
            return CoreArrayView.ToArray(CoreArrayView.Repeat(CoreArrayView.Construct(new byte[] {1,2,3,4}), 1000));
        }

        //--------------------------------------------------------------
        private static string getTestString()
        {
            var str = "abcdABCD";

            var sb = new StringBuilder();
            // Builds an 8000-character string, so compression has a repetitive, non-trivial input.
            for (int i = 0; i < 1000; i++)
                sb.Append(str);

            return sb.ToString();
        }

        //--------------------------------------------------------------
        private static bool testCompressBytes()
        {
            var sbytes = getTestBytes();

            var dbytes = ExtractBytes(CompressBytes(sbytes));

            return isEqual(sbytes, dbytes);
        }

        //--------------------------------------------------------------
        private static bool testCompressString()
        {
            var sstr = getTestString();
            var dstr = ExtractString(CompressString(sstr));

            return sstr == dstr;
        }

        //--------------------------------------------------------------
        private static bool testCompressFile()
        {
            string sourceFilePath = null;
            string compressFilePath = null;
            string extractFilePath = null;

            try
            {
                sourceFilePath = Path.GetTempFileName();
                compressFilePath = Path.GetTempFileName();
                extractFilePath = Path.GetTempFileName();

                string tempString = getTestString();

                File.WriteAllText(sourceFilePath, tempString);

                // The file test goes through the Encoded pair, so it covers both compression and
                // the XOR step.
                EncodedCompressFile(sourceFilePath, compressFilePath);
                EncodedExtractFile(compressFilePath, extractFilePath);

                string sstr = File.ReadAllText(sourceFilePath);
                string dstr = File.ReadAllText(extractFilePath);

                return sstr == dstr;
            }
            finally
            {
                // The finally block deletes all three temporary files even when a step throws.
                if(sourceFilePath != null)
                    File.Delete(sourceFilePath);

                if(compressFilePath != null)
                    File.Delete(compressFilePath);

                if(extractFilePath != null)
                    File.Delete(extractFilePath);
            }
        }

        //--------------------------------------------------------------
        private static bool testCompressFolder()
        {
            // These are fixed absolute paths. If the input folder is absent, CompressFolder
            // reports the error and the test returns false.
            var sourceFolderPath = @"C:\Work\Test\CompressFolderTest\In";
            var extractFolderPath = @"C:\Work\Test\CompressFolderTest\Out";
            var compressFilePath = @"C:\Work\Test\CompressFolderTest\In.cmp";

            var cres = EncodedCompressFolder(sourceFolderPath, compressFilePath);
            var eres = EncodedExtractFolder(compressFilePath, extractFolderPath);

            return cres && eres;
        }

        // public: ----------------------------------

        //--------------------------------------------------------------
        public static bool UnitTest()
        {
            var btest = testCompressBytes();
            var stest = testCompressString();
            var ftest = testCompressFile();
            var dtest = testCompressFolder();

            // The non-short-circuit & combines results that are already computed; the result is
            // true only when all four tests passed.
            return btest & stest & ftest & dtest;
        }

        // private consts ---------------------------
        private const byte DefaultXorValue = 0b10000010; // 130
    };
}
