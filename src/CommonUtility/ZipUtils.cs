/*
 * Compresses and inflates byte arrays with SharpZipLib's Deflater and Inflater; the login handler
 * uses decompress to unpack VERSION2 payloads.
 */
using ICSharpCode.SharpZipLib.Zip.Compression;
using System;
using System.IO;

namespace CommonUtility
{
	public class ZipUtils
	{
		private static int BUFFER_SIZE = 4096;
		public static byte[] compress( byte[] data )
		{
			// The buffer starts at twice the input size (100 bytes give 200) and grows by
			// BUFFER_SIZE until the deflater finishes; the result is then trimmed to the bytes
			// written.
			byte[] output = new byte[data.Length * 2];
			Deflater deflater = new Deflater();

			deflater.SetInput( data );
			deflater.Finish();
			int length = deflater.Deflate( output );
			while ( !deflater.IsFinished )
			{
				Array.Resize( ref output, output.Length + ZipUtils.BUFFER_SIZE );
				length += deflater.Deflate( output, length, output.Length - length );
			}

			byte[] finalOut = new byte[length];
			Array.Copy( output, 0, finalOut, 0, length );

			return finalOut;

		}
		public static byte[] decompress( byte[] data )
		{
			if ( data.Length == 0 )
			{
				return new byte[0];
			}
			MemoryStream byteStream = new MemoryStream();
			Inflater stronger = new Inflater();
			stronger.SetInput( data );

			byte[] buffer = new byte[ZipUtils.BUFFER_SIZE];

			// Inflates in 4096-byte chunks. A round that yields nothing while the inflater still
			// needs input or a dictionary means the data ended early, so it throws instead of
			// looping forever.
			while ( !stronger.IsFinished )
			{
				int offset = stronger.Inflate( buffer );
				byteStream.Write( buffer, 0, offset );

				if ( offset == 0 && !stronger.IsFinished && ( stronger.IsNeedingInput || stronger.IsNeedingDictionary ) )
				{
					throw new InvalidDataException( "Compressed data is incomplete." );
				}
			}
			byte[] finalData = byteStream.ToArray();
			byteStream.Close();
			return finalData;
		}
	}
}
