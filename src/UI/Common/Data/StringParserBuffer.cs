/*
 * Reads a string one character at a time through a cursor that can move forward and back and can
 * be saved and restored. The cursor runs from 0 to Length + 1: position Length yields EosChar '\0'
 * once as a virtual terminator, and IsEOS becomes true only after that read. Every access first
 * checks that a string was given and throws NotInitializedException otherwise. Reading forward
 * after the terminator throws EndOfStreamException; GetBackChar and PeekBackChar throw it at
 * position 0, while SkipBackChar just returns false.
 */
namespace UI.Common.Data
{
    using UI.Common.Exceptions;
    using UI.Common.Data.Interfaces;

    /// <summary>
    /// StringParserBuffer class.
    /// </summary>
    public class StringParserBuffer : IParserBuffer
    {
        private string myString;
        /// <summary>
        /// Cursor index, which reaches myString.Length + 1 once the terminator has been read.
        /// </summary>
        private int myPos;

        public StringParserBuffer
        (
            string str
        )
        {
            myString = str;
            myPos = 0;
        }


        public char EosChar
        {
            get => '\0';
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

            // Past the end, stepping back only undoes the terminator read: for "ab", position 3
            // moves to 2 and the method returns '\0'.
            if (myPos > myString.Length) { myPos--; return EosChar; }

            return (myPos > 0) ? myString[--myPos] : EosChar;
        }

        public char PeekBackChar()
        {
            chkBOS();

            if (myPos > myString.Length) return EosChar;

            return (myPos > 0) ? myString[myPos - 1] : EosChar;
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

        public void SetPos
        (
            int pos
        )
        {
            chkBookmark(pos);

            myPos = pos;
        }


        private void chkOK()
        {
            if (!IsOK()) throw new NotInitializedException();
        }

        private void chkBOS()
        {
            chkOK();

            if (IsBOS()) throw new System.IO.EndOfStreamException();
        }

        private void chkEOS()
        {
            chkOK();

            if (IsEOS()) throw new System.IO.EndOfStreamException();
        }

        private void chkBookmark
        (
            int pos
        )
        {
            chkOK();

            // Length is allowed, so a bookmark may point at the terminator but never past it.
            if ((pos < 0) || (pos > myString.Length)) throw new InvalidBookmarkException();
        }
    }
};
