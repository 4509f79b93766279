using System;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Web;

using Apache.Arrow;
using Apache.Arrow.Ipc;

namespace GarnoZoOldish
{
  /// <summary>
  /// Turns a line-oriented JSON response into a lazy sequence: rows as ArrayLists, Arrow record
  /// batches, thrown server errors, and forwarded log or warning text.
  /// </summary>
  public class Generator
  {
    StreamReader reader;
    dynamic compress;
    dynamic debug_stream;
    dynamic warning_stream;
    Func<bool> abort_func;

    /// <summary>
    /// The writers only receive messages when they are TextWriters; any other value, including
    /// null, silences them.
    /// </summary>
    public Generator( StreamReader _reader, dynamic _compress, dynamic _debug_stream, dynamic _warning_stream, dynamic _abort_func )
    {
      reader = _reader;
      compress = _compress;
      debug_stream = _debug_stream;
      warning_stream = _warning_stream;
      abort_func = _abort_func;
    }

    /// <summary>
    /// Lazy: nothing is read until enumeration, and an abort or an end of stream simply ends the
    /// sequence.
    /// </summary>
    public IEnumerable<dynamic> generate()
    {
      // Our JSON parser always outputs dictionaries, so ArrayLists are a guaranteed sign of a row
      string line = null;
      char[] charsToTrim = new[] { ',', ' ', '\r', '\n' };

      // Once any batch is seen, plain rows are skipped, so a response never mixes rows with
      // batches.
      bool noBatches = true;
      while ( ( line = reader.ReadLine() ) != null )
      {
        // Checked before each line is parsed, so an abort takes effect between lines and never
        // mid-record.
        if ( abort_func != null && abort_func() )
          break;

        // Strip empty arrays
        if ( ( line[ 0 ] == '[' || line[ 0 ] == ']' ) && line.Length <= 3 && !line.StartsWith( "[]" )
          && !( line[ 0 ] == '[' && line.TrimEnd( charsToTrim ).EndsWith( "]" ) ) )
          continue;

        // Trailing commas and line breaks are trimmed first because each line is one element of a
        // larger array.
        dynamic item = fastJSON.JSON.Instance.Parse( line.TrimEnd( charsToTrim ) );

        // Result can be a dictionary or an array list
        if ( item is Dictionary<string, object> )
        {
          Dictionary<string, object> dict = ( Dictionary<string, object> ) item;

          // Check for serialized arrow record batches
          if ( dict.ContainsKey( "batch" ) )
          {
            // Structure is { batch: base64ByteString }
            byte[] decodedBytes = Convert.FromBase64String( dict[ "batch" ] as string );

            // Apache.Arrow's MessageSerializer class does not support compressed body buffers when deserializing their own messages
            // By wrapping our record batch's bytes with an arrow stream, the C# API will handle the compression transparently
            var reader = new ArrowStreamReader( compress is bool && compress ? Decompress( decodedBytes ) : decodedBytes );

            // Set before the yield so that rows arriving after this batch are dropped even if the
            // caller stops early.
            noBatches = false;
            yield return reader.ReadNextRecordBatch();

          }
          else if ( dict.ContainsKey( "exception" ) ) // Check for exceptions
          {
            // Structure is { exception: jsonString }
            string exception = "{";
            // Rebuilds the remaining fields as a JSON-like object text; values are inserted
            // unquoted via ToString.
            bool first = true;
            foreach(string k in dict.Keys)
            {
              if ( k == "exception" )
                continue;
              if ( !first )
                exception += ", ";
              exception += "\"" + k + "\":" + dict[ k ].ToString();
              first = false;
            }
            exception += "}";

            throw new Exception( Convert.ToString( dict[ "exception" ] ) + " " + exception );
          }
          else
          {
            // This is additional debug information provided through the meta flag
            if ( dict.ContainsKey( "log" ) && debug_stream is System.IO.TextWriter )
            {
              // Structure is { log: jsonString }
              debug_stream.Write( dict[ "log" ].ToString() );
            }
            else if ( dict.ContainsKey( "warning" ) && warning_stream is System.IO.TextWriter )
            {
              // Structure is { warning: jsonString }
              warning_stream.Write( dict[ "warning" ].ToString() );
            }
          }
        }
        else if ( item is ArrayList && noBatches )
        {
          // Structure is [ ...nz ]
          yield return item;
        }

      }
    }

    /// <summary>
    /// Expects a zlib-wrapped payload of at least 6 bytes; shorter input makes the stream
    /// constructor throw.
    /// </summary>
    static byte[] Decompress( byte[] bytes )
    {
      using ( var input = new MemoryStream( bytes, 2, bytes.Length - 6 ) ) // RFC 1950 data has a 2 byte header and a 4 byte checksum footer around the RFC 1951 stream which will break the .NET decompression utils, hence offsetting the starting position, and reducing the buffer size
      using ( var output = new MemoryStream( bytes.Length * 2 ) ) // Create a buffer that will likely be able to account for growth
      using ( var deflator = new DeflateStream( input, CompressionMode.Decompress ) )
      {
        // Pump/read deflator stream and write it to output stream
        deflator.CopyTo( output );
        // The starting capacity is only a guess; the stream still grows when decompressed data
        // exceeds it.
        return output.ToArray();
      }
    }
  }
}
