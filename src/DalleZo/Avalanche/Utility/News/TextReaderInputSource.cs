/*
 * Adapts a TextReader to InputSource one character per call; when Read returns -1 the result marks
 * end of input, and the char cast of -1 carries no meaning.
 */
using System.IO;
using DalleZo.Avalanche.Expressions;

namespace DalleZo.Avalanche.Utility.News
{
	public class TextReaderInputSource : InputSource
	{
		public TextReaderInputSource(TextReader textReader)
		{
			myTextReader = textReader;
		}

		#region InputSource Members

		public ReadResult ReadNext()
		{
			int val = myTextReader.Read();
			return new ReadResult((char)val, val == -1);
		}

		#endregion

		private TextReader myTextReader;

	}
}
