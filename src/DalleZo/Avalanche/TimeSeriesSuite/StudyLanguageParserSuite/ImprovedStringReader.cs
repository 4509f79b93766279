using System;
using System.IO;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite
{
	/// <summary>
	/// A StringReader that counts the lines and columns of the characters read one at a time, so
	/// the parser can say where each token stands. ExtractLocation is its SourceLocationExtractor.
	/// </summary>
	public class ImprovedStringReader : StringReader
	{
		private int myLine = 1;
		private int myColumn = 1;

		public ImprovedStringReader(string s) : base(s)
		{
		}

		public override int Read()
		{
			int c = base.Read();
			if (c == '\n')
			{
				myLine++;
				myColumn = 1;
			}
			else if (c >= 0)
			{
				myColumn++;
			}
			return c;
		}

		public static SourceLocation ExtractLocation(TextReader sourceCode)
		{
			ImprovedStringReader reader = (ImprovedStringReader)sourceCode;
			return new TextLocation(reader.myLine, reader.myColumn);
		}

		[Serializable]
		private class TextLocation : SourceLocation
		{
			private readonly int myLine;
			private readonly int myColumn;

			public TextLocation(int line, int column)
			{
				myLine = line;
				myColumn = column;
			}

			public override string ToString()
			{
				return "line " + myLine + ", column " + myColumn;
			}
		}
	}
}
