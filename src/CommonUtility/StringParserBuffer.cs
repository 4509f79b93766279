using System;
using System.IO;

namespace CommonUtility
{
    /// <summary>
    /// The parsers' default buffer over a string (CommonUtility.Parser and DradaVo's StringParser,
    /// whose interfaces have the same members). One read past the last character gives EosChar; a
    /// read after that throws EndOfStreamException.
    /// </summary>
    public class StringParserBuffer : IParserBuffer, DradaVo.Core.StringUtil.IParserBuffer
    {
        private string myString;
        private int myPos;

        public StringParserBuffer(string str)
        {
            Init(str);
        }

        /// <summary>Starts over on a new string.</summary>
        public void Init(string str)
        {
            myString = str;
            myPos = 0;
        }

        public char EosChar
        {
            get { return '\0'; }
        }

        public bool IsOK()
        {
            return myString != null;
        }

        public bool IsBOS()
        {
            return myPos == 0;
        }

        public bool IsEOS()
        {
            return myPos > myString.Length;
        }

        public char GetChar()
        {
            chkEOS();
            var ch = myPos == myString.Length ? EosChar : myString[myPos];
            myPos++;
            return ch;
        }

        public char PeekChar()
        {
            chkEOS();
            return myPos == myString.Length ? EosChar : myString[myPos];
        }

        public bool SkipChar()
        {
            return GetChar() != EosChar;
        }

        public char GetBackChar()
        {
            chkBOS();
            myPos--;
            return myPos < myString.Length ? myString[myPos] : EosChar;
        }

        public char PeekBackChar()
        {
            chkBOS();
            return myPos - 1 < myString.Length ? myString[myPos - 1] : EosChar;
        }

        public bool SkipBackChar()
        {
            chkOK();
            if (myPos <= 0) return false;
            myPos--;
            return true;
        }

        public int GetPos()
        {
            chkOK();
            return myPos;
        }

        public void SetPos(int pos)
        {
            chkOK();
            if (pos < 0 || pos > myString.Length + 1)
                throw new ArgumentOutOfRangeException(nameof(pos));
            myPos = pos;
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
