using System;
using System.IO;
using CommonUtility;

namespace DalleZo.Utility
{
	/// <summary>
	/// A parser buffer over a seekable stream, one byte a character, starting at the stream's
	/// position when it is made. The stream's position follows the parser, so after parsing it
	/// shows how far the parser got. As with the string buffer, one read past the end gives EosChar;
	/// a read after that throws.
	/// </summary>
	public class StreamParserBuffer : IParserBuffer
	{
		private readonly Stream myStream;
		private readonly long myStart;

		public StreamParserBuffer(Stream s)
		{
			Param.NotNull(s);
			myStream = s;
			myStart = s.Position;
		}

		public char EosChar
		{
			get { return '\0'; }
		}

		public bool IsOK()
		{
			return myStream.CanRead && myStream.CanSeek;
		}

		public bool IsBOS()
		{
			return myStream.Position <= myStart;
		}

		public bool IsEOS()
		{
			return myStream.Position > myStream.Length;
		}

		public char GetChar()
		{
			chkEOS();
			int b = myStream.ReadByte();
			if (b < 0)
			{
				// the end: step one past it, like the string buffer
				myStream.Position = myStream.Length + 1;
				return EosChar;
			}
			return (char)b;
		}

		public char PeekChar()
		{
			long pos = myStream.Position;
			char ch = GetChar();
			myStream.Position = pos;
			return ch;
		}

		public bool SkipChar()
		{
			return GetChar() != EosChar;
		}

		public char GetBackChar()
		{
			chkBOS();
			long pos = Math.Min(myStream.Position, myStream.Length) - 1;
			myStream.Position = pos;
			char ch = (char)myStream.ReadByte();
			myStream.Position = pos;
			return ch;
		}

		public char PeekBackChar()
		{
			long pos = myStream.Position;
			char ch = GetBackChar();
			myStream.Position = pos;
			return ch;
		}

		public bool SkipBackChar()
		{
			chkOK();
			if (IsBOS()) return false;
			myStream.Position = myStream.Position - 1;
			return true;
		}

		public int GetPos()
		{
			chkOK();
			return (int)myStream.Position;
		}

		public void SetPos(int pos)
		{
			chkOK();
			if (pos < myStart || pos > myStream.Length + 1)
				throw new ArgumentOutOfRangeException(nameof(pos));
			myStream.Position = pos;
		}

		private void chkOK()
		{
			if (!IsOK()) throw new NotInitializedException();
		}

		private void chkBOS()
		{
			chkOK();
			if (IsBOS()) throw new EndOfStreamException();
		}

		private void chkEOS()
		{
			chkOK();
			if (IsEOS()) throw new EndOfStreamException();
		}
	}
}
