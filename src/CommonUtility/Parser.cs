using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Collections;

namespace CommonUtility
{
    /// <summary>
    /// String parser. The currently parsed content can be any IParserBuffer.
    /// Provides various parsing function over the parsed content.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// This stays null after the parameterless constructor until Buffer or StringToParse is
        /// assigned. Most members use it without checking for null.
        /// </summary>
        private IParserBuffer myBuffer;

        //   ===================================================
        //   Construction / destruction
        
        public Parser()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="buffer">Buffer which specifies the parsed content.</param>
        public Parser(IParserBuffer buffer)
        {
            Buffer = buffer;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="str">The string to parse.</param>
        public Parser(string str)
        {
            Buffer = new StringParserBuffer(str);
        }
                
        //   ===================================================

        /// <summary>
        /// Parsed content.
        /// May be initialized with any type of buffer. StringParserBuffer is applied by default.
        /// </summary>
        public IParserBuffer Buffer
        {
            get
			{
				return myBuffer;
			}
            set
            {
                // A null buffer is rejected, so once a buffer is set it cannot be cleared.
                Param.NotNull(value);
                myBuffer = value;
            }
        }

        /// <summary>
        /// The string to be parsed.
        /// </summary>
        public string StringToParse
        {
            set
            {
                Param.NotNull(value);
                // Replaces the whole buffer, so the position starts over on the new string.
                this.Buffer = new StringParserBuffer(value);
            }
        }

        /// <summary>
        /// Checks that a buffer has been assigned.
        /// </summary>
        private void chkBuffer()
        {
            // Throws instead of letting a later member fail with a null reference.
            if (myBuffer == null)
                throw new NotInitializedException();
        }

        //   ===================================================

        /// <summary>
        /// End-of-stream character. Applies when we parse an infinite string/stream.
        /// </summary>
        public char EosChar
        {
            get
            {
                return myBuffer.EosChar;
            }
        }

        /// <summary>
        /// The current position.
        /// </summary>
        /// <returns>An integer representing parser's current position.</returns>
        public int GetPos()
        {
            return myBuffer.GetPos();
        }

        /// <summary>
        /// Sets the current position.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if pos is not in the valid range.</exception>
        /// <param name="pos">Expected position.</param>
        public void SetPos(int pos)
        {
            myBuffer.SetPos(pos);
        }

        /// <summary>
        /// Checks if the parser is ready to be used.
        /// </summary>
        /// <returns>True if the parser is initialized properly; false otherwise.</returns>
        public bool IsOK()
        {
            // False when no buffer is assigned, so this is safe to call before initialization.
            return (myBuffer != null && myBuffer.IsOK());
        }

        /// <summary>
        /// Checks if the beginning of the stream is reached.
        /// </summary>
        /// <returns>True if the beginning of stream reached. False otherwise. </returns>
        public bool IsBOS()
        {
            return myBuffer.IsBOS();
        }

        /// <summary>
        /// Checks if the end of stream is reached of EosChar character is reached.
        /// </summary>
        /// <returns>True if the end of stream reached. False otherwise. </returns>
        public bool IsEOS()
        {
            // A buffer that is not yet exhausted but whose next character is EosChar also counts
            // as the end. This lets a stream that never runs dry mark its own end.
            return myBuffer.IsEOS() || IsNextChar(EosChar, false, false);
        }

        /// <summary>
        /// Checks if the end of stream is reached of EosChar character (after skipping blanks, if needed).
        /// </summary>
        /// <returns>True if the end of stream reached. False otherwise. </returns>
        public bool IsEOS(bool skipWhitespace)
        {
            return myBuffer.IsEOS() || IsNextChar(EosChar, false, skipWhitespace);
        }

        /// <summary>
        /// Get a character. 
        /// An exception is thrown if the end of stream is reached.
        /// </summary>
        /// <returns>Returned character.</returns>
        public char GetChar()
        {
            return myBuffer.GetChar();
        }

        /// <summary>
        /// Look ahead a character.
        /// An exception is thrown if the end of stream is reached.
        /// </summary>
        /// <returns>Looked ahead character.</returns>
        public char PeekChar()
        {
            return myBuffer.PeekChar();
        }

        /// <summary>
        /// Move forward a step.
        /// Exception is thrown if the end of stream is reached.
        /// </summary>
        /// <returns>True if the stream not exhausted yet.</returns>
        public bool SkipChar()
        {
            return myBuffer.SkipChar();
        }
                
        /// <summary>
        /// Get previous character.
        /// An exception is thrown if the first (in reading order) character has been reached.
        /// </summary>
        /// <returns>Character before the current position.</returns>
        public char GetBackChar()
        {
            return myBuffer.GetBackChar();
        }

        /// <summary>
        /// Look at the previous character.
        /// An exception is thrown if the first (in reading order) character has been reached.
        /// </summary>
        /// <returns>Character before the current position, no check for blanks.</returns>
        public char PeekBackChar(){
    	    return myBuffer.PeekBackChar();
        }

        /// <summary>
        /// Move backward a step.
        /// The exception is thrown if the first character has been reached.
        /// </summary>
        /// <returns>True if parser is not at the start.</returns>
        public bool SkipBackChar()
        {
            return myBuffer.SkipBackChar();
        }

        /// <summary>
        /// Skip blanks.
        /// </summary>
        /// <returns>Number of skipped blanks.</returns>
        public int SkipBlanks()
        {
            int blanksSkipped = 0;
            while (!IsEOS())
            {
                char ch = PeekChar();
                // Stops at EosChar even if that character is whitespace, so the end marker is
                // never skipped as a blank.
                if (ch == EosChar || !Char.IsWhiteSpace(ch))
                    break;
                SkipChar();
                ++blanksSkipped;
            }
            return blanksSkipped; 
        }
        
        /// <summary>
        /// Skip blanks in reversed order.
        /// </summary>
        /// <returns>Number of skipped blanks.</returns>
        public int SkipBackBlanks()
        {
            int blanksSkipped = 0;
            while (!IsBOS())
            {
                char ch = PeekBackChar();
                // Mirrors SkipBlanks in the backward direction, including stopping at EosChar.
                if (ch == EosChar || !Char.IsWhiteSpace(ch))
                    break;
                SkipBackChar();
                ++blanksSkipped;
            }
            return blanksSkipped; 
        }
        
        /// <summary>
        /// Gets contiguous string of blank characters.
        /// </summary>
        /// <returns>Blank string or empty string if the next character is not blank.</returns>
        public string GetBlanks()
        {
            StringBuilder blankStr = new StringBuilder();
            // The loop depends on PeekChar, which throws when the buffer is exhausted. A run of
            // blanks at the very end of a finite buffer therefore ends in an exception, not in a
            // return.
            while (IsNextBlank())
                blankStr.Append(GetChar());
            return blankStr.ToString();
        }
        
        /// <summary>
        /// Get a character.
        /// An exception is thrown if the end of stream is reached.
        /// </summary>
        /// <param name="skipBlanks">Whether or not to skip any blanks before retrieving a character.</param>
        /// <returns>The character.</returns>
        public char GetChar(bool skipBlanks)
        {
            if (skipBlanks)
                SkipBlanks();
            return GetChar();
        }

        /// <summary>
        /// Get a character in the reverse order.
        /// The exception is thrown if the first character has been reached.
        /// </summary>
        /// <param name="skipBlanks">Whether or not to skip any blanks before retrieving a character.</param>
        /// <returns>The character.</returns>
        public char GetBackChar(bool skipBlanks)
        {
            if (skipBlanks)
                SkipBackBlanks();
            return GetBackChar();
        }
        
        /// <summary>
        /// Look ahead a character.
        /// An exception is thrown if the end of stream is reached.
        /// </summary>
        /// <param name="skipWhitespace">Determines whether to skip any blanks before looking forward.</param>
        /// <returns>Observed character.</returns>
        public char PeekChar(bool skipWhitespace)
        {
            using(new PositionKeeper(this))
            {
                // GetChar may move past blanks first. The keeper undoes both the blank skip and
                // the read.
                return GetChar(skipWhitespace);
            }
        }

        /// <summary>
        /// Look at the previous character.
        /// An exception is thrown if the first (in reading order) character has been reached.
        /// </summary>
        /// <param name="skipBlanks">Whether or not to skip any blanks before looking backward.</param>
        /// <returns>Character before the current position.</returns>
        public char PeekBackChar(bool skipBlanks)
        {
            // Mirrors PeekChar going backward, with the same full restore.
            using(new PositionKeeper(this))
            {
                return GetBackChar(skipBlanks);
            }
        }

        /// <summary>
        /// Check if a character and a character from a parsed content are equal
        /// with the expected case-sensitiveness of the checking.
        /// </summary>
        /// <param name="ch1">One of the characters to be compared.</param>
        /// <param name="ch2">One of the characters to be compared.</param>
        /// <param name="ignoreCase">True if the comparison is case-insensitive, false otherwise.</param>
        /// <returns>True if the characters are equal (with expected concern about case-sensitiveness).</returns>
        private bool isEqual(char ch1, char ch2, bool ignoreCase)
        {
            // Char.ToUpper uses the current culture, so case-insensitive results may depend on the
            // thread's culture.
            if (ignoreCase)
                return (Char.ToUpper(ch1) == Char.ToUpper(ch2));
            else
                return (ch1 == ch2);
        }

        /// <summary>
        /// Skip a character.
        /// </summary>
        /// <param name="ch">Character to be compared with the next character.</param>
        /// <param name="ignoreCase">Expected case-sentitiveness of the test.</param>
        /// <param name="skipWhitespace">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is the same as the expected character.</returns>
        public bool SkipChar(char ch, bool ignoreCase = false, bool skipWhitespace = false)
        {
            // If the character does not match, or GetChar throws at the end, the keeper moves back
            // to where the call started. That includes any blanks skipped on the way, so a failed
            // test leaves no trace.
            using(PositionKeeper keeper=new PositionKeeper(this))
            {
                if (!isEqual(ch, GetChar(skipWhitespace), ignoreCase))
                    return false;
                keeper.KeepPosition();
                return true;
            }
        }

        /// <summary>
        /// Skip a character in a backward direction.
        /// </summary>
        /// <param name="ch">Character to be compared with the next character.</param>
        /// <param name="ignoreCase">Expected case-sentitiveness of the test.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is the same as the expected character.</returns>
        public bool SkipBackChar(char ch, bool ignoreCase, bool skipBlanks)
        {
            // Backward twin of SkipChar(char, ...). A mismatch or reaching the start leaves the
            // position untouched.
            using(PositionKeeper keeper=new PositionKeeper(this))
            {
                if (!isEqual(ch, GetBackChar(skipBlanks), ignoreCase))
                    return false;
                keeper.KeepPosition();
                return true;
            }
        }
        
        /// <summary>
        /// Check if the next character is blank.
        /// </summary>
        /// <returns>True if the next character is whitespace: true if ' ', '\t', '\n', or '\r'.</returns>
        public bool IsNextBlank()
        {
            return (char.IsWhiteSpace(PeekChar()));
        }

        /// <summary>
        /// Compare the next character.
        /// </summary>
        /// <param name="ch">Character to be compared with the next character.</param>
        /// <param name="ignoreCase">Expected case-sentitiveness of the test.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is the same as the expected character.</returns>
        public bool IsNextChar(char ch, bool ignoreCase, bool skipBlanks)
        {
            return isEqual(ch, PeekChar(skipBlanks), ignoreCase);
        }

        /// <summary>
        /// Check if the next character belongs to a specified character set.
        /// </summary>
        /// <param name="chSet">The character set for testing.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is a member of the expected character set.</returns>
        public bool IsNextCharFromSet(CharacterSet chSet, bool skipBlanks)
        {
            Param.NotNull(chSet);
            return chSet[PeekChar(skipBlanks)];
        }

        /// <summary>
        /// Check if the next character is a digit. 
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is a digit.</returns>
        public bool IsNextDigit(bool skipBlanks = false)
        {
            return char.IsDigit(PeekChar(skipBlanks));
        }

        /// <summary>
        /// Check if the next character is a letter alphabetic character.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is a letter.</returns>
        public bool IsNextAlpha(bool skipBlanks)
        {
            return char.IsLetter(PeekChar(skipBlanks));
        }

        /// <summary>
        /// Check if the next character is a letter or a digit.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is a letter or a digit.</returns>
        public bool IsNextAlphaDigit(bool skipBlanks)
        {
            return char.IsLetterOrDigit(PeekChar(skipBlanks));
        }

        /// <summary>
        /// Check if the next character is a letter, a digit or a underscore.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is a letter or a digit.</returns>
        public bool IsNextCSym(bool skipBlanks)
        {
            char ch = PeekChar(skipBlanks);
            // '_' is added by hand because Char.IsLetterOrDigit does not include it.
            return char.IsLetterOrDigit(ch) || ch == '_';
        }
        /// <summary>
        /// Check if the next character is a symbol.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the next character is a symbol.</returns>
        public bool IsNextSymbol(bool skipBlanks)
        {
            char ch = PeekChar(skipBlanks);
            // Char.IsSeparator is true for a space, so an unskipped space counts as a symbol here.
            return char.IsSymbol(ch) || char.IsSeparator(ch) || char.IsPunctuation(ch);
        }

        /// <summary>
        /// Checks if the last character is blank.
        /// </summary>
        /// <returns>True if the previous character is whitespace: true if ' ', '\t', '\n', or '\r'.</returns>
        public bool IsPrevBlank()
        {
            return char.IsWhiteSpace(PeekBackChar());
        }

        /// <summary>
        /// Compares the last character.
        /// </summary>
        /// <param name="ch">Character to be compared with the last character.</param>
        /// <param name="ignoreCase">Expected case-sentitiveness of the test.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the last character is the same as the expected character.</returns>
        public bool IsPrevChar(char ch, bool ignoreCase, bool skipBlanks)
        {
            return isEqual(ch, PeekBackChar(skipBlanks), ignoreCase);
        }

        /// <summary>
        /// Check if the next (backward) character belongs to a specified character set.
        /// </summary>
        /// <param name="chSet">The character set for testing.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the backward character is a member of the expected character set.</returns>
        public bool IsPrevCharFromSet(CharacterSet chSet, bool skipBlanks)
        {
            Param.NotNull(chSet);
            return chSet[PeekBackChar(skipBlanks)];
        }

        /// <summary>
        /// Check if the last character is a digit. 
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the last character is a digit.</returns>
        public bool IsPrevDigit(bool skipBlanks)
        {
            return char.IsDigit(PeekBackChar(skipBlanks));
        }

        /// <summary>
        /// Check if the last character is a letter alphabetic character.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the last character is a letter.</returns>
        public bool IsPrevAlpha(bool skipBlanks)
        {
            return char.IsLetter(PeekBackChar(skipBlanks));
        }

        /// <summary>
        /// Check if the last character is a letter or a digit.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the last character is a letter or a digit.</returns>
        public bool IsPrevAlphaDigit(bool skipBlanks)
        {
            return char.IsLetterOrDigit(PeekBackChar(skipBlanks));
        }

        /// <summary>
        /// Check if the last character is a letter, a digit or a underscore.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the last character is a letter or a digit.</returns>
        public bool IsPrevCSym(bool skipBlanks)
        {
            char ch = PeekBackChar(skipBlanks);
            return char.IsLetterOrDigit(ch) || ch == '_';
        }
        /// <summary>
        /// Check if the last character is a symbol.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>True if the last character is a symbol.</returns>
        public bool IsPrevSymbol(bool skipBlanks)
        {
            char ch = PeekBackChar(skipBlanks);
            return char.IsSymbol(ch) || char.IsSeparator(ch) || char.IsPunctuation(ch);
        }

        /// <summary>
        /// Get the remaining content.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the content.</param>
        /// <returns>Remaining content.</returns>
        public string GetRemainingContent(bool skipBlanks = false)
        {
            string remCont = GetLiteral(int.MaxValue, skipBlanks);
            // This turns the null from an empty read into "", so the result is never null.
            return (remCont == null) ? "" : remCont;
        }

        /// <summary>
        /// View the remaining content.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>The remaining content. If we are currently at the end of the content, the method returns null.</returns>
        public string PeekRemainingContent(bool skipBlanks = false)
        {
            return PeekLiteral(int.MaxValue, skipBlanks);
        }

        /// <summary>
        /// Get literal.
        /// </summary>
        /// <param name="maxLength">Maximum length of the extracted string.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>A non-empty string, or null if nothing was read. 
        /// If in the string the EosChar character is found, the processing stops there.</returns>
        public string GetLiteral(int maxLength, bool skipBlanks)
        {
            if (skipBlanks)
                SkipBlanks();
            StringBuilder sb = new StringBuilder();
            // Reads at most maxLength characters. A value of int.MaxValue means "until EosChar".
            for (int i = 0; i < maxLength; ++i)
            {
                char ch = GetChar();
                // EosChar is consumed but not returned. After this call the position is just past
                // the marker.
                if (ch == EosChar)
                    break;
                sb.Append(ch);
            }
            string lit = sb.ToString();
            // Nothing read gives null, not "". Callers that need a string use GetRemainingContent.
            return (lit.Length > 0) ? lit : null;
        }
        
        /// <summary>
        /// Get literal without changing current position.
        /// </summary>
        /// <param name="maxLength">Maximum length of the extracted string.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>A non-empty string, or null if nothing was read. 
        /// If in the string the EosChar character is found, the processing stops there. </returns>
        public string PeekLiteral(int maxLength, bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetLiteral(maxLength, skipBlanks);
            }
        }
        
        /// <summary>
        /// Skip a given literal.
        /// Nothing happens in case of failure.
        /// </summary>
        /// <param name="lit">The literal.</param>
        /// <param name="ignoreCase">Expected case-sentitiveness of the test.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <returns>True if the literal is found and definitely skipped. False otherwise.</returns>
        public bool SkipLiteral(string lit, bool ignoreCase = false, bool skipBlanks = false)
        {
            Param.NotNull(lit);
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                // Blanks are skipped once here. The skipBlanks given to the first SkipChar then
                // finds no blanks left, and the later characters must follow with no gap.
                if (skipBlanks)
                    SkipBlanks();
                // An empty literal always matches. The position still moves past any blanks that
                // were skipped.
                if (lit.Length > 0) 
                {
                    if (!SkipChar(lit[0], ignoreCase, skipBlanks))
                        return false;
                    for (int i = 1; i < lit.Length; ++i)
                        if (!SkipChar(lit[i], ignoreCase, false))
                            return false;
                }
                // Reached only when every character matched. Any earlier return lets the keeper
                // undo both the blank skip and the partial match.
                keeper.KeepPosition();
            }
            return true;
        }

        /// <summary>
        /// Just checks if the literal is found.
        /// </summary>
        /// <param name="lit">The literal to be looked for.</param>
        /// <param name="ignoreCase">Expected case-sentitiveness of the test.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before test.</param>
        /// <returns>True if the literal is found. False otherwise.</returns>
        public bool IsNextLiteral(string lit, bool ignoreCase, bool skipBlanks)
        {
            Param.NotNull(lit);
            using(new PositionKeeper(this))
            {
                return SkipLiteral(lit, ignoreCase, skipBlanks);
            }
        }

        /// <summary>
        /// Skip the first set of literals contiguously following in the parsed string each in the given order.
        /// </summary>
        /// <param name="ignoreCase">Expected case-sentitiveness of the test.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <param name="literals">The set of literals to be skipped. </param>
        /// <returns>True if all set of literal found, false if any of them trips (without affecting the original position).</returns>
        public bool SkipLiterals(bool ignoreCase, bool skipBlanks, params string[] literals)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                // Each literal does its own blank skip, so with skipBlanks "a" "b" matches "a  b".
                // The keeper undoes every earlier match if a later literal fails.
                foreach(string lit in literals)
                {
                    Param.NotNull(lit);
                    if (!SkipLiteral(lit, ignoreCase, skipBlanks))
                        return false;
                }
                keeper.KeepPosition();
                return true;
            }   
        }
        
        /// <summary>
        /// Examines if the first n literals follow the current position.
        /// Parser position is restored in the end.
        /// </summary>
        /// <param name="ignoreCase">Expected case-sentitiveness of the test.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <param name="literals">The set of literals to be examined.</param>
        /// <returns>True if all following literals are indeed found.</returns>
        [ParametersChecked]
        public bool IsNextLiterals(bool ignoreCase, bool skipBlanks, params string[] literals)
        {
            using(new PositionKeeper(this))
            {
                return SkipLiterals(ignoreCase, skipBlanks, literals);
            }
        }

        /// <summary>
        /// Get the longest literal in the parsed content following the current position.
        /// </summary>
        /// <param name="litSet">Literal set that helps to find a literal in the parsed string.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <returns>The longest literal present in the parsed string and in the literal set. 
        /// If no one is found the return value is null.</returns>
        public string GetLiteralFromSet(LiteralSet litSet, bool skipBlanks)
        {
            Param.NotNull(litSet);
            // The look-ahead is capped at the longest literal in the set. A shorter read is enough
            // for FindLongestMatch to pick among candidates that are prefixes of one another.
            string lit = PeekLiteral(litSet.MaxLiteralLenght, skipBlanks);
            if (lit == null)
                return null;
            string litLongestMatch = litSet.FindLongestMatch(lit);
            if (litLongestMatch == null)
                return null;
            // Skipped case-insensitively, so the number of characters skipped equals the length of
            // the matched literal whatever the case in the text.
            SkipLiteral(litLongestMatch, true, skipBlanks);
            return litLongestMatch;
        }

        /// <summary>
        /// Check if there is a literal in the parsed string which also belongs to the literal set.
        /// Original position is never affected.
        /// </summary>
        /// <param name="litSet">Literal set that helps to find literals in the parsed string.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <returns>The longest literal found in the parsed common with the literals from the literal set:
        /// null in the case of failure.</returns>
        public string PeekLiteralFromSet(LiteralSet litSet, bool skipBlanks)
        {
            Param.NotNull(litSet);
            using(new PositionKeeper(this))
            {
                return GetLiteralFromSet(litSet, skipBlanks);
            }
        }

        /// <summary>
        /// Skip the next literal if it is from the given literal set.
        /// </summary>
        /// <param name="litSet">The literal set that helps to find the next literal in the stream.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <returns>True if a literal from the literal set follows the current position.</returns>
        public bool SkipLiteralFromSet(LiteralSet litSet, bool skipBlanks)
        {
            Param.NotNull(litSet);
            return (GetLiteralFromSet(litSet, skipBlanks) != null);
        }

        /// <summary>
        /// Check if the next literal is from the given literal set.
        /// Original position is never affected.
        /// </summary>
        /// <param name="litSet">The literal set that helps to find the next literal in the stream.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <returns>True if a literal from the literal set follows the current position.</returns>
        public bool IsNextLiteralFromSet(LiteralSet litSet, bool skipBlanks)
        {
            Param.NotNull(litSet);
            return (PeekLiteralFromSet(litSet, skipBlanks) != null);
        }
        
        /// <summary>
        /// Extract the next symbol token if any. 
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>One symbol character or null if the next character is not a symbol.</returns>
        /// <remarks>
        /// Symbol characters: symbols, separators and punctuation.
        /// </remarks>
        public string GetSymbolToken(bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                // false is passed here because any blanks have already been skipped above.
                if (IsNextSymbol(false))
                {
                    char ch=GetChar(false);
                    keeper.KeepPosition();
                    return ch.ToString();
                }
                return null;    
            }        
        }

        /// <summary>
        /// Look for a next symbol token if any. 
        /// Original position is always preserved.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>One symbol character or null if the next character is not a symbol.</returns>
        /// <remarks>
        /// Symbol characters: symbols, separators and punctuation.
        /// </remarks>
        public string PeekSymbolToken(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetSymbolToken(skipBlanks);
            }        
        }
        
        /// <summary>
        /// Skip if the next symbol token found. 
        /// Preserves position if token not found.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>True if symbol token found. False otherwise.</returns>
        /// <remarks>
        /// Symbol characters: symbols, separators and punctuation.
        /// </remarks>
        public bool SkipSymbolToken(bool skipBlanks)
        {
            return (GetSymbolToken(skipBlanks)!=null);
        }

        /// <summary>
        /// Get the next C/C++ id if any. 
        /// An id is a set of letter characters, digits and underscore character.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before identifier extraction.</param>
        /// <returns>The first next id found in the parser buffer, or null if the next character is not a valid id character.</returns>
        public string GetCSymToken(bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                // Unlike a name, a C-symbol token may start with a digit or '_'. "9a_" is accepted
                // whole.
                if (IsNextCSym(false))
                {
                    StringBuilder id = new StringBuilder();
                    do {
                        id.Append(GetChar());
                    } while (IsNextCSym(false));
                    keeper.KeepPosition();
                    return id.ToString();
                }
                return null;                
            }        
        }

        /// <summary>
        /// Look for a next C/C++ symbol if any. 
        /// An id is a set of letter characters, digits and underscore character.
        /// Original position is always preserved.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before literal extraction.</param>
        /// <returns>The first next id found in the parser buffer, or null if the next character is not a valid id character.</returns>
        public string PeekCSymToken(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetCSymToken(skipBlanks);
            }        
        }

        /// <summary>
        /// Skip the next c/c++ id if any. 
        /// An id is a set of letter characters, digits and underscore character.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <returns>True if a correct id has been found. False otherwise.</returns>
        public bool SkipCSymToken(bool skipBlanks)
        {
            return (GetCSymToken(skipBlanks)!=null);
        }

        /// <summary>
        /// Get the next token if any.
        /// A token is either a symbol character or a set of letters and digits.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>The next token if any or null.</returns>
        public string GetToken(bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                // Symbols are tested first and yield one character each. '_' is Unicode
                // punctuation, so "a_b" splits into "a", "_", "b" here, whereas GetCSymToken keeps
                // it whole.
                if (IsNextSymbol(false))
                {
                    char ch = GetChar();
                    keeper.KeepPosition();
                    return ch.ToString();
                }
                else if (IsNextAlphaDigit(false))
                {
                    // A run of letters and digits forms one token, so "ab12" is a single token.
                    StringBuilder word = new StringBuilder();
                    do {
                        word.Append(GetChar());
                    } while (IsNextAlphaDigit(false));
                    keeper.KeepPosition();
                    return word.ToString();
                }
                return null;                
            }        
        }

        /// <summary>
        /// Look for the next token and return it (if any).
        /// A token is either a symbol character or a set of letters and digits.
        /// Original position is always preserved.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>The next token if any or null.</returns>
        public string PeekToken(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetToken(skipBlanks);
            }        
        }

        /// <summary>
        /// Skip the next token if any. 
        /// A token is either a symbol character or a set of letters and digits.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>True if token skipped. False otherwise.</returns>
        public bool SkipToken(bool skipBlanks)
        {
            return (GetToken(skipBlanks)!=null);
        }

        /// <summary>
        /// Gets a name ID.
        /// A name is a sequence of letters, digits and underscores and the first character is a letter.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>The name if found, or null if the next character is not a valid first character of a name.</returns>
        public string GetNameToken(bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                // A name must start with a letter. After that, digits and '_' may follow, so "x_1"
                // is a name and "1x" is not.
                if (!IsNextAlpha(false))
                    return null;
                StringBuilder name = new StringBuilder();
                do {
                    name.Append(GetChar());
                } while (IsNextCSym(false));
                keeper.KeepPosition();
                return name.ToString();
            }        
        }

        /// <summary>
        /// Looks for a name ID.
        /// A name is a sequence of letters, digits and underscores and the first character is a letter.
        /// Original position is always preserved.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>The name if found, or null if the next character is not a valid first character of a name.</returns>
        public string PeekNameToken(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetNameToken(skipBlanks);
            }        
        }

        /// <summary>
        /// Skip the next name token. 
        /// A name is a sequence of letters, digits and underscores and the first character is a letter.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>True if token skipped. False otherwise.</returns>
        public bool SkipNameToken(bool skipBlanks)
        {
            return (GetNameToken(skipBlanks)!=null);
        }

        /// <summary>
        /// Get the next digit token if any.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>The non-empty string of digits if found or null if the next character is not a digit.</returns>
        public string GetNumToken(bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                if (!IsNextDigit(false))
                    return null;
                StringBuilder num = new StringBuilder();
                do {
                    num.Append(GetChar());
                } while (IsNextDigit(false));
                keeper.KeepPosition();
                return num.ToString();
            }        
        }

        /// <summary>
        /// View the next digit token if any.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>The non-empty string of digits if found or null if the next character is not a digit.</returns>
        public string PeekNumToken(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetNumToken(skipBlanks);
            }        
        }

        /// <summary>
        /// Skip the next number token.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the literal.</param>
        /// <returns>True if token skipped. False otherwise.</returns>
        public bool SkipNumToken(bool skipBlanks)
        {
            return (GetNumToken(skipBlanks)!=null);
        }

        /// <summary>
        /// Get the sign of a number if any.
        /// Accepted characters are '+' and '-'.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <returns>'+' or '-' if any, or null if none found.</returns>
        public string GetSignToken(bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                // Only ASCII '+' and '-' are accepted, compared case-sensitively.
                if (!IsNextChar('+', false, false) && !IsNextChar('-', false, false))
                    return null;
                // Committing before the read is enough here, because the character was just
                // confirmed by IsNextChar.
                keeper.KeepPosition();
                // The sign character is returned as a one-character string.
                return GetChar().ToString();
            }
        }

        /// <summary>
        /// View the sign of a number if any.
        /// Accepted characters are '+' and '-'.
        /// Original position is always preserved.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <returns>'+' or '-' if any, or null if none found.</returns>
        public string PeekSignToken(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetSignToken(skipBlanks);
            }
        }

        /// <summary>
        /// Skip the '+' or '-' prefix of an integer.
        /// Accepted characters are '+' and '-'.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before the test.</param>
        /// <returns>True if '+' or '-' found. False otherwise - current position remains the same.</returns>
        public bool SkipSignToken(bool skipBlanks)
        {
            return (GetSignToken(skipBlanks)!=null);
        }

        /// <summary>
        /// Get an integer number block.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the value.</param>
        /// <returns>The integer value in its string representation, or null if current pos is not a digit nor signed digit.</returns>
        public string GetInt(bool skipBlanks = false)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                // The sign is taken only when digits follow it. Otherwise the keeper restores the
                // position to before any skipped blanks and the sign. "-42" gives "-42", while
                // "-x" gives null.
                string signToken = GetSignToken(false);
                string numToken = GetNumToken(false);
                if (numToken == null)
                    return null;
                keeper.KeepPosition();
                return (signToken == null) ? numToken : signToken+numToken;
            }
        }
        
        /// <summary>
        /// View the integer number present in the parsed string.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction of the value.</param>
        /// <returns>The integer value in its string representation. 
        /// Null is returned if the current pos is not a digit nor signed digit.</returns>
        public string PeekInt(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetInt(skipBlanks);
            }
        }

        /// <summary>
        /// Skip the integer value if present.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>True if integer value skipped, false otherwise.</returns>
        public bool SkipInt(bool skipBlanks = false)
        {
            return (GetInt(skipBlanks)!=null);
        }

        /// <summary>
        /// Get the decimal number.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The decimal value or null if value not found.</returns>
        public string GetDecimal(bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                // GetInt restores its own position when no digits follow a sign. The dot test
                // below then starts from the sign, not after it.
                string intVal = GetInt(false);
                bool hasDot = SkipChar('.', false, false);
                // A lone sign or no digits, with no dot either, is not a number.
                if (intVal == null && !hasDot)
                    return null;
                // Digits after the dot are optional, so "7." still parses.
                string subInt = hasDot ? GetNumToken(false) : null;
                // A bare "." with no digits on either side is rejected. "12." gives "12.", ".5"
                // gives ".5", and "-3.25" gives "-3.25".
                if (intVal == null && subInt == null)
                    return null;
                StringBuilder sbVal=new StringBuilder();
                if (intVal != null)
                    sbVal.Append(intVal);
                if (hasDot)
                    sbVal.Append(".");
                if (subInt != null)
                    sbVal.Append(subInt);
                keeper.KeepPosition();
                return sbVal.ToString();
            }
        }
        
        /// <summary>
        /// View the decimal value present in the parsed string.
        /// Original position is never affected.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The decimal value or null if value not found.</returns>
        public string PeekDecimal(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetDecimal(skipBlanks);
            }
        }

        /// <summary>
        /// Skip the next decimal value.
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>True if token skipped. False otherwise.</returns>
        public bool SkipDecimal(bool skipBlanks)
        {
            return (GetDecimal(skipBlanks)!=null);
        }

        /// <summary>
        /// Get the whole floating point number, both mantissa and exponent. 
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The floating point value or null if value not found.</returns>
        public string GetFloat(bool skipBlanks)
        {
            using (PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                string mantissa = GetDecimal(false);
                if (mantissa == null)
                    return null;
                // The mantissa is committed here, before the exponent is tried. If the exponent
                // part fails, only the exponent's own characters are rolled back. For example "2e"
                // gives "2" with the position left on the 'e', and "1.5E-3" gives "1.5E-3".
                keeper.KeepPosition();
                string exponent = "";
                // This inner keeper covers just the exponent. Its KeepPosition runs only once a
                // number follows the 'e'/'E'.
                using (PositionKeeper subKeeper = new PositionKeeper(this))
                {
                    if (IsNextChar('e', true, false))
                    {
                        char exponentChar = GetChar();
                        // The exponent is read with GetDecimal, so it may carry a sign and a
                        // fraction. "1e2.5" yields "1e2.5".
                        string expoVal = GetDecimal(false);
                        if (expoVal != null)
                        {
                            exponent = exponentChar.ToString() + expoVal;
                            subKeeper.KeepPosition();
                        }
                    }
                }
                return mantissa + exponent;
            }
        }

        /// <summary>
        /// View the floating point (mantissa+exponent) present in the parsed string.
        /// Original position is never affected.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The floating point value or null if value not found.</returns>
        public string PeekFloat(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetFloat(skipBlanks);
            }
        }
        
        /// <summary>
        /// Skip the floating point value (mantissa + exponent).
        /// Original position is preserved if method fails.
        /// </summary>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>True if token skipped. False otherwise.</returns>
        public bool SkipFloat(bool skipBlanks)
        {
            return (GetFloat(skipBlanks)!=null);
        }
        
        /// <summary>
        /// Skip to the next delimiter.
        /// Original position is preserved if no delimiter found.
        /// The delimiter character is also skipped if located.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The string (may be empty) before the first (from the current position) occurance of the delimiter,
        /// or null if no delimiter found.</returns>
        public string GetUpToDelimiter(char delimiter, bool skipBlanks = false)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    char ch = GetChar();
                    // The delimiter is consumed, and it is not part of the returned text. "ab;cd"
                    // with ';' returns "ab" and leaves the position on 'c'.
                    if (ch == delimiter)
                        break;
                    // Reaching EosChar without the delimiter makes the call fail, and the keeper
                    // puts the position back where the call started.
                    if (ch == EosChar)
                        return null;
                    sb.Append(ch);
                }
                keeper.KeepPosition();
                return sb.ToString();
            }            
        }

        /// <summary>
        /// Look ahead to the next delimiter.
        /// Original position is always preserved.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The string (may be empty) before the first (from the actual position) occurance of the delimiter.
        /// Null is returned if no delimiter found.</returns>
        public string PeekUpToDelimiter(char delimiter, bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetUpToDelimiter(delimiter, skipBlanks);
            }            
        }
        
        /// <summary>
        /// Skip to the next delimiter.
        /// Original position is preserved if no delimiter found.
        /// The delimiter character is also skipped if any.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>True if delimiter found. False otherwise.</returns>
        public bool SkipUpToDelimiter(char delimiter, bool skipBlanks)
        {
            return (GetUpToDelimiter(delimiter, skipBlanks) != null);
        }
        
        /// <summary>
        /// Tokenize the stream.
        /// </summary>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns>Tokenized string.</returns>
        public string[] Tokenize(char delimiter)
        {
            ArrayList tokens = new ArrayList();
            while (true)
            {
                // Each piece is taken up to and excluding the delimiter. The loop stops at the
                // first piece that has no closing delimiter.
                string str = GetUpToDelimiter(delimiter, false);
                if (str == null)
                    break;
                tokens.Add(str);
            }
            // Whatever remains after the last delimiter becomes the final token.
            // GetRemainingContent never returns null, so this is always added, even as "". For
            // example "a,b," yields "a", "b", "".
            string remContent = GetRemainingContent(false);
            if (remContent != null)
                tokens.Add(remContent);
            return (string[])tokens.ToArray(typeof(string));
        }

        /// <summary>
        /// For any occurance of this function we assume that we are parsing a string with any number of tokens.
        /// The tokens themselves may be of any type. 
        /// They must be only separated by an arbitrary number of blanks (including no blank at all).
        /// It is similar to the function Tokenize(char delimiter) where delimiter must be replaced by a blank character.
        /// </summary>
        public string[] Tokenize()
        {
            ArrayList tokens = new ArrayList();
            while (true)
            {
                // Blanks are skipped before every token, so "x + 12" yields "x", "+", "12". The
                // loop stops at the first character that is neither a symbol nor a letter or
                // digit.
                string str = GetToken(true);
                if (str == null)
                    break;
                tokens.Add(str);
            }
            return (string[])tokens.ToArray(typeof(string));
        }

        
        /// <summary>
        /// Skip to the next delimiter (from a character set).
        /// </summary>
        /// <param name="delimiterSet">Delimiter character set.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <param name="delimiterFound">Returns the found delimiter if no EOS reached.</param>
        /// <returns>The string (may be empty) before the first (from the current position) 
        /// occurance of the delimiter, or null if no delimiter found.</returns>
        public string GetUpToDelimiterFromSet(CharacterSet delimiterSet, bool skipBlanks, out char delimiterFound)
        {
            Param.NotNull(delimiterSet);
            using (PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    char ch = GetChar();
                    // The set is checked before EosChar. If EosChar is a member of the set, it
                    // counts as a found delimiter rather than as the end.
                    if (delimiterSet[ch])
                    {
                        delimiterFound = ch;
                        break;
                    }
                    if (ch == EosChar)
                    {
                        delimiterFound = EosChar;
                        return null;
                    }
                    sb.Append(ch);
                }
                keeper.KeepPosition();
                return sb.ToString();
            }
        }


        /// <summary>
        /// View to the next delimiter (from a character set).
        /// </summary>
        /// <param name="delimiterSet">Delimiter character set.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <param name="delimiterFound">Returns the found delimiter if no EOS reached.</param>
        /// <returns>The string (may be empty) before the first (from the current position) 
        /// occurance of the delimiter, or null if no delimiter found.</returns>
        public string PeekUpToDelimiterFromSet(CharacterSet delimiterSet, bool skipBlanks, out char delimiterFound)
        {
            Param.NotNull(delimiterSet);
            using (new PositionKeeper(this))
            {
                return GetUpToDelimiterFromSet(delimiterSet, skipBlanks, out delimiterFound);
            }
        }


        /// <summary>
        /// Skip to the next delimiter (from a character set).
        /// </summary>
        /// <param name="delimiterSet">Delimiter character set.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <param name="delimiterFound">Returns the found delimiter if no EOS reached.</param>
        /// <returns>True if delimiter found. False otherwise.</returns>
        public bool SkipUpToDelimiterFromSet(CharacterSet delimiterSet, bool skipBlanks, out char delimiterFound)
        {
            Param.NotNull(delimiterSet);
            return (GetUpToDelimiterFromSet(delimiterSet, skipBlanks, out delimiterFound) != null);
        }
        
        /// <summary>
        /// Skip to the next coded delimiter.
        /// A doubled delimiter character stands for the delimiter character itself.
        /// Original position is preserved if no delimiter found.
        /// The delimiter character is also skipped if any.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The string (may be empty) before the first (from the current position) occurence of the delimiter.
        /// Null is returned if no delimiter found.</returns>
        public string GetUpToCodedDelimiter(char delimiter, bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    char ch = GetChar();
                    if (ch == delimiter)
                    {
                        // One delimiter ends the text, and two in a row stand for one literal
                        // delimiter. With '\'', the input a''b' yields a'b, and the position is
                        // left after the final quote.
                        if (!IsNextChar(delimiter, false, false))
                            break;
                        sb.Append(delimiter);
                        // The second delimiter of the pair is consumed here. Without this it would
                        // be read again as a closing delimiter.
                        SkipChar();
                    }
                    else if (ch == EosChar)
                    {
                        return null;
                    }
                    else
                        sb.Append(ch);
                }
                keeper.KeepPosition();
                return sb.ToString();
            }
        }

        /// <summary>
        /// Look ahead to the next coded delimiter. 
        /// A doubled delimiter character stands for the delimiter character itself.
        /// Original position is always preserved.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The string (may be empty) before the first (from the current position) occurence of the delimiter.
        /// Null is returned if no delimiter found.</returns>
        public string PeekUpToCodedDelimiter(char delimiter, bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                return GetUpToCodedDelimiter(delimiter, skipBlanks);
            }
        }

        /// <summary>
        /// Skip to the next coded delimiter.
        /// A doubled delimiter character stands for the delimiter character itself.
        /// The delimiter character is also skipped if any.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>True if delimiter found. False otherwise. </returns>
        public bool SkipUpToCodedDelimiter(char delimiter, bool skipBlanks)
        {
            return (GetUpToCodedDelimiter(delimiter, skipBlanks) != null);
        }
        
        /// <summary>
        /// Skip to the next delimiter.
        /// An escape character specifies that the character following the escape character is processed as a normal character even if it is a delimiter.
        /// Original position is preserved if no delimiter found.
        /// The delimiter character is also skipped if any.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="escape">Escape character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>
        /// The string (may be empty) before the first (from the current position) occurance of the delimiter.
        /// Null is returned if no delimiter found.
        /// Escape characters are not included.
        /// </returns>
        public string GetUpToDelimiterEsc(char delimiter, char escape, bool skipBlanks)
        {
            // If the escape and delimiter are the same character, an escape cannot be told apart
            // from a closing delimiter. The doubled-delimiter rule is used instead, so with '"'
            // for both, "a""b" followed by a closing quote yields a"b.
            if (escape == delimiter)
                return GetUpToCodedDelimiter(delimiter, skipBlanks);

            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();

                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    char ch = GetChar();
                    if (ch == escape)
                    {
                        // An escape as the very last character has nothing to protect. The whole
                        // call then fails and the position is restored.
                        if (IsEOS(false))
                            return null;
                        // The escaped character is appended without being compared to the
                        // delimiter or EosChar. Given "a\,b," with ',' and '\', the result is
                        // "a,b".
                        sb.Append(GetChar()); // Take it as it is...
                        continue;
                    }
                    if (ch == delimiter)
                        break;
                    if (ch == EosChar)
                        return null;
                    sb.Append(ch);
                }
                keeper.KeepPosition();
                return sb.ToString();
            }
        }

        /// <summary>
        /// Look ahead to the next delimiter.
        /// An escape character specifies that the character following the escape character is processed as a normal character even if it is a delimiter.
        /// Original position is preserved.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="escape">Escape character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before testing.</param>
        /// <returns>
        /// the string (may be empty) before the first (from the current position) occurance of the delimiter.
        /// Null is returned if no delimiter found.
        /// Escape characters are not included.
        /// </returns>
        public string PeekUpToDelimiterEsc(char delimiter, char escape, bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetUpToDelimiterEsc(delimiter, escape, skipBlanks);
            }            
        }
        
        /// <summary>
        /// Skip to the next delimiter.
        /// An escape character specifies that the character following the escape character is processed as a normal character even if it is a delimiter.
        /// Original position is preserved if no delimiter found.
        /// The delimiter character is also skipped if any.
        /// </summary>
        /// <param name="delimiter">The delimiter character.</param>
        /// <param name="escape">Escape character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>True if the delimiter is found. False otherwise.</returns>
        public bool SkipUpToDelimiterEsc(char delimiter, char escape, bool skipBlanks)
        {
            return (GetUpToDelimiterEsc(delimiter, escape, skipBlanks) != null);
        }


        /// <summary>
        /// Skip to the next delimiter (from the given character set).
        /// An escape character specifies that the character following the escape character is processed as a normal character even if it itself is a delimiter.
        /// Original position is preserved if no delimiter found.
        /// </summary>
        /// <param name="delimiterSet">Set of delimiter characters.</param>
        /// <param name="escape">Escape character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>
        /// The string (may be empty) before the first (from the current position) occurance from the set of delimiters. 
        /// Null is returned if no delimiter found.
        /// Escape characters are not included.
        /// </returns>
        public string GetUpToDelimiterFromSetEsc(CharacterSet delimiterSet, char escape, bool skipBlanks)
        {
            Param.NotNull(delimiterSet);
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    char ch = GetChar();
                    if (ch == escape)
                    {
                        if (IsEOS(false))
                            return null;
                        sb.Append(GetChar()); // Take it as it is...
                        continue;
                    }
                    // As in the unescaped variant, set membership is checked before EosChar, so an
                    // EosChar in the set ends the text successfully.
                    if (delimiterSet[ch])
                        break;
                    if (ch == EosChar)
                        return null;
                    sb.Append(ch);
                }
                keeper.KeepPosition();
                return sb.ToString();
            }
        }


        /// <summary>
        /// Look ahead to the next given delimiter set.
        /// An escape character specifies that the character following the escape character is processed as a normal character even if it is a delimiter.
        /// Original position is preserved.
        /// </summary>
        /// <param name="delimiterSet">Delimiter set.</param>
        /// <param name="escape">Escape character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>
        /// The string (may be empty) before the first (from the current position) occurance from the set of delimiter chars. 
        /// Null if no delimiter found. Escape characters are not included.
        /// </returns>
        public string PeekUpToDelimiterFromSetEsc(CharacterSet delimiterSet, char escape, bool skipBlanks)
        {
            Param.NotNull(delimiterSet);
            using (new PositionKeeper(this))
            {
                return GetUpToDelimiterFromSetEsc(delimiterSet, escape, skipBlanks);
            }
        }
        
        /// <summary>
        /// Skip to the next delimiter (from the given character set).
        /// An escape character specifies that the character following the escape character is processed as a normal character even if it itself is a delimiter.
        /// Original position is preserved if no delimiter found.
        /// </summary>
        /// <param name="delimiterSet">Set of delimiter characters.</param>
        /// <param name="escape">Escape character.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>True if any delimiter char found. False otherwise.</returns>
        public bool SkipUpToDelimiterFromSetEsc(CharacterSet delimiterSet, char escape, bool skipBlanks)
        {
            Param.NotNull(delimiterSet);
            return (GetUpToDelimiterFromSetEsc(delimiterSet, escape, skipBlanks) != null);
        }

        /// <summary>
        /// Skip to the next delimiter string/literal.
        /// Original position is preserved if no delimiter found.
        /// The delimiter string is also skipped if found.
        /// </summary>
        /// <param name="lit">The delimiter.</param>
        /// <param name="ignoreCase">Determines if to compute the case of a found literal.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>The string (may be empty) before the first (from the current position) occurance of the delimiter string.
        /// Null is returned if no delimiter found.</returns>
        public string GetUpToLiteral(string lit, bool ignoreCase, bool skipBlanks)
        {
            Param.NotNull(lit);
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    // At every position the whole literal is tried first, so each character costs
                    // up to lit.Length comparisons. SkipLiteral restores the position by itself
                    // when there is no match.
                    if (SkipLiteral(lit, ignoreCase, false))
                        break;
                    // Checked only after the literal test, so a literal sitting right at the end
                    // is still found.
                    if (IsEOS(false))
                        return null;
                    sb.Append(GetChar());
                }
                keeper.KeepPosition();
                return sb.ToString();
            }
        }

        /// <summary>
        /// Look ahead to the next literal delimiter.
        /// Original position is never affected.
        /// </summary>
        /// <param name="lit">The delimiting literal.</param>
        /// <param name="ignoreCase">Determines if to compute the case of a found literal.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>
        /// The string (may be empty) before the first (from the current position) occurance of the delimiter string.
        /// Null is returned if no delimiter found.
        /// </returns>
        public string PeekUpToLiteral(string lit, bool ignoreCase, bool skipBlanks)
        {
            Param.NotNull(lit);
            using (PositionKeeper keeper = new PositionKeeper(this))
            {
                return GetUpToLiteral(lit, ignoreCase, skipBlanks);
            }
        }
        
        /// <summary>
        /// Skip to the next delimiter string/literal.
        /// Original position is preserved if no delimiter found.
        /// The delimiter string is also skipped if found.
        /// </summary>
        /// <param name="lit">The delimiter literal.</param>
        /// <param name="ignoreCase">Determines if to compute the case of a found literal.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>
        /// True if the delimiter found. False otherwise.
        /// </returns>
        public bool SkipUpToLiteral(string lit, bool ignoreCase, bool skipBlanks)
        {
            Param.NotNull(lit);
            return (GetUpToLiteral(lit, ignoreCase, skipBlanks) != null);
        }

        /// <summary>
        /// Skip to the next delimiter (literal), from the given set of literals.
        /// Original position is preserved if no delimiter found.
        /// The delimiter is also skipped if found.
        /// </summary>
        /// <param name="litSet">The delimiter literal set.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <param name="litFound">Returns the actually found literal.</param>
        /// <returns>The string (may be empty) before the first (from the current position) occurance of the delimiter literal.
        /// Null is returned if no delimiter found.</returns>
        public string GetUpToLiteralFromSet(LiteralSet litSet, out string litFound, bool skipBlanks)
        {
            Param.NotNull(litSet);
            using (PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    // skipBlanks is passed to each probe, not only to the first one. Blanks just
                    // before a delimiter candidate are therefore passed over while matching.
                    string foundLit = GetLiteralFromSet(litSet, skipBlanks);
                    if (foundLit != null)
                    {
                        litFound = foundLit;
                        break;
                    }
                    if (IsEOS(false))
                    {
                        litFound = null;
                        return null;
                    }
                    sb.Append(GetChar());
                }
                keeper.KeepPosition();
                return sb.ToString();
            }
        }

        /// <summary>
        /// Look ahead to the next delimiter (literal), from the given set of literals.
        /// Original position is never changed.
        /// </summary>
        /// <param name="litSet">The delimiter literal set.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <param name="litFound">Returns the actually found literal.</param>
        /// <returns>
        /// The string (may be empty) before the first (from the current position) occurance of the delimiter literal. 
        /// Null is returned if no delimiter found.
        /// </returns>
        public string PeekUpToLiteralFromSet(LiteralSet litSet, out string litFound, bool skipBlanks)
        {
            Param.NotNull(litSet);
            using (new PositionKeeper(this))
            {
                return GetUpToLiteralFromSet(litSet, out litFound, skipBlanks);
            }
        }
        
        /// <summary>
        /// Skip to the next delimiter (literal), from the given set of literals.
        /// Original position is preserved if no delimiter found.
        /// The delimiter is also skipped if found.
        /// </summary>
        /// <param name="litSet">The delimiter literal set.</param>
        /// <param name="skipBlanks">Determines whether to skip any blanks before extraction.</param>
        /// <returns>True if delimiter found. False otherwise.</returns>
        /// <param name="litFound">Returns the actually found literal.</param>
        public bool SkipUpToLiteralFromSet(LiteralSet litSet, out string litFound, bool skipBlanks)
        {
            Param.NotNull(litSet);
            return (GetUpToLiteralFromSet(litSet, out litFound, skipBlanks) != null);
        }
        
        /// <summary>
        /// Extract a quoted string.
        /// </summary>
        /// <param name="quotesChar">Quote character.</param>
        /// <param name="skipBlanks">Whether or not to skip any blanks before quotation character.</param>
        /// <returns>The quoted string.</returns>
        public string GetString(char quotesChar, bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                string str = string.Empty;
                // Only when the next character is the quote is the rest read up to the closing
                // quote; any other character fails the call and restores the position.
                if (GetChar() == quotesChar)
                {
                    // The closing quote is consumed and left out of the result. An unclosed string
                    // makes the whole call fail and restores the position.
                    str = GetUpToDelimiter(quotesChar, false);
                    if (str == null)
                        return null;
                }
                else
                    return null;
                keeper.KeepPosition();
                return str;
            }
        }
        
        /// <summary>
        /// View a quoted string.
        /// </summary>
        /// <param name="quotesChar">Quote character.</param>
        /// <param name="skipBlanks">Whether or not to skip any blanks before queotation character.</param>
        /// <returns>The quoted string.</returns>
        public string PeekString(char quotesChar, bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetString(quotesChar, skipBlanks);
            }
        }
        
        /// <summary>
        /// Skip a quoted string.
        /// </summary>
        /// <param name="quotesChar">Quote character.</param>
        /// <param name="skipBlanks">Whether or not to skip any blanks before queotation character.</param>
        /// <returns>True if string have been found. False otherwise.</returns>
        public bool SkipString(char quotesChar, bool skipBlanks)
        {
            return (GetString(quotesChar, skipBlanks) != null);
        }

        /// <summary>
        /// Extract a quoted string.
        /// Standard escaping mechanism is applied.
        /// </summary>
        /// <param name="quotesChar">Quote character.</param>
        /// <param name="esc">Escape character.</param>
        /// <param name="skipBlanks">Whether or not to skip any blanks before quotation character.</param>
        /// <returns>The quoted string.</returns>
        public string GetStringEsc(char quotesChar, char esc, bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                if (skipBlanks)
                    SkipBlanks();
                string str = string.Empty;
                if (GetChar() == quotesChar)
                {
                    // Inside the quotes, an escape protects the next character, including the
                    // quote character itself.
                    str = GetUpToDelimiterEsc(quotesChar, esc, false);
                    if (str == null)
                        return null;
                }
                else
                    return null;
                keeper.KeepPosition();
                return str;
            }
        }
        
        /// <summary>
        /// View a quoted string.
        /// </summary>
        /// <param name="quotesChar">Quote character.</param>
        /// <param name="esc">Escape character.</param>
        /// <param name="skipBlanks">Whether or not to skip any blanks before queotation character.</param>
        /// <returns>The quoted string.</returns>
        public string PeekStringDelimitedEsc(char quotesChar, char esc, bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                return GetStringEsc(quotesChar, esc, skipBlanks);
            }
        }
        
        /// <summary>
        /// Skip a quoted string.
        /// </summary>
        /// <param name="quotesChar">Quote character.</param>
        /// <param name="esc">Escape character.</param>
        /// <param name="skipBlanks">Whether or not to skip any blanks before queotation character.</param>
        /// <returns>True if string have been found. False otherwise.</returns>
        public bool SkipStringDelimitedEsc(char quotesChar, char esc, bool skipBlanks)
        {
            return (GetStringEsc(quotesChar, esc, skipBlanks) != null);
        }

        /// <summary>
        /// Extract a single digit. 
        /// </summary>
        /// <param name="skipBlanks">Whether or not to skip any blanks before digit extraction.</param>
        /// <returns>The character being also a digit. Null if next character is not a digit.</returns>
        public string GetDigit(bool skipBlanks)
        {
            using(PositionKeeper keeper = new PositionKeeper(this))
            {
                // GetChar throws when the buffer is exhausted. The keeper still restores the
                // position in that case.
                char ch = GetChar(skipBlanks);
                if (!char.IsDigit(ch))
                    return null;
                keeper.KeepPosition();
                return ch.ToString();
            }
        }

        /// <summary>
        /// View a single digit. 
        /// </summary>
        /// <param name="skipBlanks">Whether or not to skip any blanks before digit extraction.</param>
        /// <returns>The character being also a digit. Null if next character is not a digit.</returns>
        public string PeekDigit(bool skipBlanks)
        {
            using(new PositionKeeper(this))
            {
                // Never calls KeepPosition, so the keeper always restores the position, whatever
                // it finds.
                char ch = GetChar(skipBlanks);
                if (!char.IsDigit(ch))
                    return null;
                return ch.ToString();
            }
        }

        /// <summary>
        /// Skip a single digit if any. 
        /// Original position is preserved if the method fails to retrieve a digit.
        /// </summary>
        /// <param name="skipBlanks">Whether or not to skip any blanks before digit extraction.</param>
        /// <returns>True if digit exists. False otherwise. </returns>
        public bool SkipDigit(bool skipBlanks)
        {
            return (GetDigit(skipBlanks) != null);
        }

        /// <summary>
        /// Constructed by a parser and stores its position.
        /// The original position is restored when this object is disposed - 
        /// unless KeepPosition() has been called.
        /// </summary>
        protected class PositionKeeper : IDisposable
        {
            private Parser myParser;
            private int mySavedPosition;
            private bool myShouldRestorePostition;

            // -------------- Construction / Destruction
            /// <summary>
            /// Constructor: stores the current position of the parser and 
            /// restores this position when the method Dispose is called.
            /// </summary>
            /// <param name="p">THe parser which position is expected to be restored.</param>
            public PositionKeeper(Parser p)
            {
                myParser = p;
                mySavedPosition = p.GetPos();
                myShouldRestorePostition = true;
            }
            /// <summary>
            /// Resets current position in the parser to the position stored 
            /// at the construction time of PositionKeeper,
            /// unless KeepPosition() method has been called before.
            /// </summary>
            public void Dispose()
            {
                RestorePosition();
            }
            /// <summary>
            /// Force restoring of the position.
            /// </summary>
            public void RestorePosition()
            {
                if (myShouldRestorePostition)
                {
                    // Restores to the saved absolute position. This relies on SetPos accepting any
                    // position that GetPos returned earlier on the same buffer.
                    myParser.SetPos(mySavedPosition);
                }
            }
            /// <summary>
            /// Prevents actual restoring of the position.
            /// </summary>
            public void KeepPosition()
            {
                // This only turns the restore off. Calling it does not record the current
                // position, so later reads inside the same block are kept as well.
                myShouldRestorePostition = false;
            }
        }
    }
}
