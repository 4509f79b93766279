using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace DradaVo.UsageTracking
{
  /// <summary>
  /// Helpers that gzip a string for usage-tracking payloads, optionally as base64. The compressing
  /// methods use StreamWriter's default UTF-8 encoding and decompression decodes UTF-8, so the two
  /// round-trip.
  /// </summary>
  public static class GzipCompresser
  {
    /// <summary>
    /// compress input string using Gzip and return array of bytes
    /// </summary>
    public static byte[] Compress(string data)
    {
      byte[] byteArray = null;

      using (var ms = new MemoryStream())
      {
        using (var gzip = new GZipStream(ms, CompressionMode.Compress))
        {
          var sw = new StreamWriter(gzip);
          // StreamWriter buffers, so it must be flushed before the gzip stream is closed or the
          // tail of the text is lost.
          sw.Write(data);   // Write compressed data to the underlying stream
          sw.Flush();
          gzip.Flush();
          // Closing the gzip stream writes the gzip footer; ToArray is read after this so the
          // bytes form a complete gzip stream, and MemoryStream.ToArray still works once the
          // stream is closed.
          gzip.Close();
          byteArray = ms.ToArray();
        }
      }

      return byteArray;
    }
 
    /// <summary>
    /// compress input string using Gzip to and base 64 encoded
    /// </summary>
    public static string CompressToBase64(string data)
    {
      byte[] byteArray = null;

      using (var ms = new MemoryStream())
      {
        using (var gzip = new GZipStream(ms, CompressionMode.Compress))
        {
          var sw = new StreamWriter(gzip);
          // Same order as Compress: flush the writer, close gzip so the footer is written, then
          // read the bytes.
          sw.Write(data);   // Write compressed data to the underlying stream
          sw.Flush();
          gzip.Flush();
          gzip.Close();
          byteArray = ms.ToArray();
        }
      }
      return Convert.ToBase64String(byteArray);
    }

    /// <summary>
    /// uncompress data compressed with Gzip and base 64 encoded
    /// </summary>
    public static string DeCompressFromBase64(string data)
    {
      string stringData = null;

      // Throws FormatException when the input is not valid base64; a null input throws
      // ArgumentNullException.
      byte[] compressedData = Convert.FromBase64String(data);  //Compressed data is base64 data

      using (var decompressedStream = new MemoryStream())
      {
        //Decompressed the compressed data
        using (var compressStream = new MemoryStream(compressedData))
        using (var zip = new GZipStream(compressStream, CompressionMode.Decompress))
        {
          // Throws when the bytes are not gzip data.
          zip.CopyTo(decompressedStream);
        }

        //Read the decompressed data from the target stream
        stringData = Encoding.UTF8.GetString(decompressedStream.ToArray()); //Target read data will be from the decompressed stream         
      }


      return stringData;
    }

  }
}
