/*
 * Adapts a TextReader into an input source that yields one character per read.
 */
using System.IO;

namespace DalleZo.Avalanche.Expressions
{
	public class TextReaderInputSource : InputSource
	{
		private TextReader myTextReader;

		public TextReaderInputSource(TextReader textReader)
		{
			myTextReader = textReader;
		}



		#region InputSource Members

		public ReadResult ReadNext()
		{
			int c = myTextReader.Read();

			return new ReadResult((char)c, c == -1);
		}

		#endregion
	}
}
