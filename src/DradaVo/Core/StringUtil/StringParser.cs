using CommonUtility;

namespace DradaVo.Core.StringUtil
{
	///<summary>
	///String parser. This class uses an <see cref='DradaVo.Core.StringUtil.IParserBuffer'/> object
	///to gain read-only access to a string.
	///</summary>
	public class StringParser
	{
		#region Auto Position class ***********************************************************

		///<summary> StringParser automatically restores the parser's position, unless KeepNew is called.</summary>
		public interface IAutoPosition : System.IDisposable
		{
			///<summary>Restore old position.</summary>
			void Restore();
			///<summary>Keep new position.</summary>
			void KeepNew();
		}

		/// <summary>
		/// Saves the parser position when it is created and puts it back on Dispose unless KeepNew
		/// was called. It is used inside using blocks so that any early return undoes a partial
		/// match.
		/// </summary>
		protected class AutoPosition : IAutoPosition
		{
			private StringParser myParser;
			private int mySavedPosition;
			private bool myShouldRestorePostition;

			///<summary>Constructor.</summary>
			///<param name='p'>The parser.</param>
			public AutoPosition( StringParser p )
			{
				myParser = p;
				// The position is taken at construction, so the object has to be created before
				// anything is read.
				mySavedPosition = p.GetPos();
				myShouldRestorePostition = true;
			}

			#region IAutoPosition Members

			///<summary>Restore old position.</summary>
			public void Dispose ()
			{
				Restore();
			}

			///<summary>Implementation of IAutoPosition.Restore</summary>
			public void Restore()
			{
				// Restore can be called more than once, and Dispose calls it too. After KeepNew
				// both do nothing.
				if ( myShouldRestorePostition )
					myParser.SetPos( mySavedPosition );
			}

			///<summary>Keep new position.</summary>
			public void KeepNew()
			{
				myShouldRestorePostition = false;
			}

			#endregion
		}

		/// <summary>
		/// Get a position object.
		/// </summary>
		/// <returns></returns>
		public IAutoPosition GetAutoPosition()
		{
			return new AutoPosition( this );
		}

		#endregion

		#region Attributes ********************************************************************

		private IParserBuffer myBuffer;

		/// <summary>
		/// Buffer.
		/// </summary>
		public IParserBuffer Buffer
		{
			get
			{
				return myBuffer;
			}
			set
			{
				RFDebug.NotNull( value );
				myBuffer = value;
			}
		}

		/// <summary>
		/// String to Parse.
		/// </summary>
		public string StringToParse
		{
			set
			{
				RFDebug.NotNull( value );
				// An existing string buffer is reused and re-initialised. A buffer of any other
				// type is replaced.
				StringParserBuffer stringParserBuffer = Buffer as StringParserBuffer;
				if ( stringParserBuffer != null )
					stringParserBuffer.Init( value );
				else
					Buffer = new StringParserBuffer( value );
			}
		}

		#endregion

		#region Constructors ******************************************************************

		///<summary>Constructor.</summary>
		public StringParser(){}

		///<summary>Constructor.</summary>
		///<param name="buffer">A Buffer.</param>
		public StringParser( IParserBuffer buffer )
		{
			Buffer = buffer;
		}

		///<summary>Constructor.</summary>
		///<param name="str">The string to parse.</param>
		public StringParser( string str )
		{
			Buffer = new StringParserBuffer( str );
		}

		#endregion

		#region Buffer access *****************************************************************

		private void chkBuffer()
		{
			// Not called by the accessors below. Those use myBuffer directly and so fail on a null
			// buffer instead of raising this exception.
			if ( myBuffer == null )
				throw new NotInitializedException();
		}

		/// <summary>
		/// End-of-string pseudo character.
		/// </summary>
		public char EosChar { get { return myBuffer.EosChar; } }

		/// <summary>
		/// Get the parser's position.
		/// </summary>
		/// <returns></returns>
		public int GetPos() { return myBuffer.GetPos(); }

		/// <summary>
		/// Set the parser's position.
		/// </summary>
		/// <param name="pos"></param>
		public void SetPos( int pos ) { myBuffer.SetPos( pos ); }

		/// <summary>
		/// Check whether buffer is initialized.
		/// </summary>
		/// <returns></returns>
		public bool IsOK() { return myBuffer != null && myBuffer.IsOK(); }

		/// <summary>
		/// Check for begin-of-string.
		/// </summary>
		/// <returns></returns>
		public bool IsBOS() { return myBuffer.IsBOS(); }

		/// <summary>
		/// Check for end-of-string
		/// </summary>
		/// <returns></returns>
		public bool IsEOS() { return myBuffer.IsEOS() || IsNextChar( EosChar, false, false ); }

		/// <summary>
		/// Check for end-of-string
		/// </summary>
		/// <returns></returns>
		public bool IsEOS( bool skipBlanks ) { return myBuffer.IsEOS() || IsNextChar( EosChar, false, skipBlanks ); }

		/// <summary>
		/// Get the next character
		/// </summary>
		/// <returns></returns>
		public char GetChar() { return myBuffer.GetChar(); }

		/// <summary>
		/// Peek the next character
		/// </summary>
		/// <returns></returns>
		public char PeekChar() { return myBuffer.PeekChar(); }

		/// <summary>
		/// Skip the next character
		/// </summary>
		/// <returns></returns>
		public bool SkipChar() { return myBuffer.SkipChar(); }

		/// <summary>
		/// Get the previous character
		/// </summary>
		/// <returns></returns>
		public char GetBackChar() { return myBuffer.GetBackChar(); }

		/// <summary>
		/// Peek the previous character
		/// </summary>
		/// <returns></returns>
		public char PeekBackChar() { return myBuffer.PeekBackChar(); }

		/// <summary>
		/// Skip the previous character
		/// </summary>
		/// <returns></returns>
		public bool SkipBackChar() { return myBuffer.SkipBackChar(); }

		#endregion

		#region Blanks ************************************************************************

		/// <summary>
		/// Skip forward all blanks.
		/// </summary>
		/// <returns>Number of characters skipped.</returns>
		public int SkipBlanks()
		{
			int skipped = 0;
			while ( !IsEOS() )
			{
				char c = PeekChar();
				// EosChar is checked on its own, because a buffer whose end marker counts as
				// whitespace would otherwise be skipped past the end.
				if ( c == EosChar || !char.IsWhiteSpace( c ) )
					break;
				SkipChar();
				skipped++;
			}

			return skipped;
		}

		/// <summary>
		/// Skip backwards all blanks.
		/// </summary>
		/// <returns>Number of characters skipped.</returns>
		public int SkipBackBlanks()
		{
			int skipped = 0;
			while ( !IsBOS() )
			{
				char c = PeekBackChar();
				// The backward scan also stops at EosChar, matching the forward scan.
				if ( c == EosChar || !char.IsWhiteSpace( c ) )
					break;
				SkipBackChar();
				skipped++;
			}

			return skipped;
		}

		/// <summary>
		/// Collect all blanks.
		/// </summary>
		/// <returns>collected string.</returns>
		public string GetBlanks()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			while ( IsNextBlank() )
				sb.Append( GetChar() );
			return sb.ToString();
		}

		#endregion

		#region Chars *************************************************************************

		/// <summary>
		/// Get next char, optionally skip blanking first.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blankings first.</param>
		/// <returns>character found.</returns>
		public char GetChar( bool skipBlanks )
		{
			if ( skipBlanks )
				SkipBlanks();
			return GetChar();
		}

		/// <summary>
		/// Get previous char, optionally skip blanking first.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blankings first.</param>
		/// <returns>character found.</returns>
		public char GetBackChar( bool skipBlanks )
		{
			if ( skipBlanks )
				SkipBackBlanks();
			return GetBackChar();
		}

		/// <summary>
		/// Peek next char, optionally skip blanks.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>character found.</returns>
		public char PeekChar( bool skipBlanks )
		{
			// Peeking skips blanks and reads, then the restore point undoes both, so the position
			// never changes.
			using ( GetAutoPosition() )
			{
				return GetChar( skipBlanks );
			}
		}

		/// <summary>
		/// Peek previous char, optionally skip blanks.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>character found.</returns>
		public char PeekBackChar( bool skipBlanks )
		{
			using ( GetAutoPosition() )
			{
				return GetBackChar( skipBlanks );
			}
		}

		/// <summary>
		/// Check whether two characters equal, use case insensitive comparison
		/// optional.
		/// </summary>
		/// <param name="ch1">Character1.</param>
		/// <param name="ch2">Character2.</param>
		/// <param name="ignoreCase">Use case insensitive comparison ?</param>
		/// <returns></returns>
		private bool isEqual( char ch1, char ch2, bool ignoreCase )
		{
			// The comparison ignores case by upper-casing under the current culture.
			return ignoreCase ? char.ToUpper( ch1 ) == char.ToUpper( ch2 ) : ch1 ==ch2;
		}

		/// <summary>
		/// Skip next character, if it matches.
		/// </summary>
		/// <param name="ch">Character to compare.</param>
		/// <param name="ignoreCase">Use case insensitive comparison ?</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipChar( char ch, bool ignoreCase, bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				// With skipBlanks, the blanks are skipped only if the character then matches,
				// because on a mismatch the restore undoes the skip as well.
				if ( ! isEqual ( ch, GetChar( skipBlanks ), ignoreCase ) )
					return false;
				// success
				ap.KeepNew();
				return true;
			}
		}

		/// <summary>
		/// Skip next character, if it is within a set.
		/// </summary>
		/// <param name="anyOf">Characters to compare.</param>
		/// <param name="ignoreCase">Use case insensitive comparison ?</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipChar( string anyOf, bool ignoreCase, bool skipBlanks )
		{
			// The characters are tried in order, and the first match wins and is consumed.
			foreach ( char ch in anyOf )
				if ( SkipChar( ch, ignoreCase, skipBlanks ) )
					return true;
			return false;
		}

		/// <summary>
		/// Skip next backward character, in it matches.
		/// </summary>
		/// <param name="ch">Character to compare.</param>
		/// <param name="ignoreCase">Use case insensitive comparison ?</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipBackChar( char ch, bool ignoreCase, bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( ! isEqual ( ch, GetBackChar( skipBlanks ), ignoreCase ) )
					return false;
				// success
				ap.KeepNew();
				return true;
			}
		}

		#endregion

		#region Next character *****************************************************************

		/// <summary>
		/// Check whether next character is a blank.
		/// </summary>
		/// <returns>Character matches ?</returns>
		public bool IsNextBlank() { return char.IsWhiteSpace( PeekChar() ); }

		/// <summary>
		/// Check whether next character matches.
		/// </summary>
		/// <param name="ch">Character to compare.</param>
		/// <param name="ignoreCase">Use case insensitive comparison ?</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsNextChar( char ch, bool ignoreCase, bool skipBlanks )
		{
			return isEqual( ch, PeekChar( skipBlanks ), ignoreCase );
		}

		/// <summary>
		/// Check whether next character is one of a set.
		/// </summary>
		/// <param name="anyOf">Characters to compare.</param>
		/// <param name="ignoreCase">Use case insensitive comparison ?</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsNextChar( string anyOf, bool ignoreCase, bool skipBlanks )
		{
			char ch = PeekChar( skipBlanks );
			foreach ( char ch1 in anyOf )
				if ( isEqual( ch, ch1, ignoreCase ) )
					return true;
			return false;
		}

		/// <summary>
		/// Check whether next character is within a character set.
		/// </summary>
		/// <param name="chSet">Character set to compare.</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsNextCharFromSet( CharacterSet chSet, bool skipBlanks )
		{
			RFDebug.NotNull( chSet );
			return chSet[ PeekChar( skipBlanks ) ];
		}

		/// <summary>
		/// Check whether next character is digit.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsNextDigit( bool skipBlanks ) { return char.IsDigit( PeekChar( skipBlanks ) ); }

		/// <summary>
		/// Check whether next character is alphabetic.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsNextAlpha( bool skipBlanks ) { return char.IsLetter( PeekChar( skipBlanks ) ); }

		/// <summary>
		/// Check whether next character is alphabetic or numeric.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsNextAlphaDigit( bool skipBlanks ) { return char.IsLetterOrDigit( PeekChar( skipBlanks ) ); }

		/// <summary>
		/// Check whether next character is within the alphabet of C-language symbols.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <param name="includeDots">dot character (.) is part of CSym set ?</param>
		/// <returns>Character matches ?</returns>
		public bool IsNextCSym( bool skipBlanks, bool includeDots )
		{
			char ch = PeekChar( skipBlanks );
			// With includeDots, a dot is a symbol character. IsPrevCSym has no such option.
			return char.IsLetterOrDigit( ch ) || ch == '_' || ( includeDots && ch == '.' );
		}
		
		/// <summary>
		/// Check whether next character is symbolic character as recognized by .NET framework.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsNextSymbol( bool skipBlanks )
		{
			char ch = PeekChar( skipBlanks );
			// Separators such as the non-breaking space count as symbols here, but IsNextBlank
			// also sees them as blanks.
			return char.IsSymbol( ch ) || char.IsSeparator( ch ) || char.IsPunctuation( ch );
		}

		#endregion

		#region Previous character *************************************************************

		/// <summary>
		/// Check whether previous character is a blank.
		/// </summary>
		/// <returns>Character matches ?</returns>
		public bool IsPrevBlank() { return char.IsWhiteSpace( PeekBackChar() ); }

		/// <summary>
		/// Check whether previous character is matches.
		/// </summary>
		/// <param name="ch">Character to compare.</param>
		/// <param name="ignoreCase">Use case insensitive comparison ?</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsPrevChar( char ch, bool ignoreCase, bool skipBlanks )
		{
			return isEqual( ch, PeekBackChar( skipBlanks ), ignoreCase );
		}

		/// <summary>
		/// Check whether previous character is within a character set.
		/// </summary>
		/// <param name="chSet">Character set to compare.</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsPrevCharFromSet( CharacterSet chSet, bool skipBlanks )
		{
			RFDebug.NotNull( chSet );
				return chSet[ PeekBackChar( skipBlanks ) ];
		}

		/// <summary>
		/// Check whether previous character is a digit.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsPrevDigit( bool skipBlanks ) { return char.IsDigit( PeekBackChar( skipBlanks ) ); }

		/// <summary>
		/// Check whether previous character is an alphabetic character.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsPrevAlpha( bool skipBlanks ) { return char.IsLetter( PeekBackChar( skipBlanks ) ); }

		/// <summary>
		/// Check whether previous character is an alphabetic or numeric character.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsPrevAlphaDigit( bool skipBlanks ) { return char.IsLetterOrDigit( PeekBackChar( skipBlanks ) ); }

		/// <summary>
		/// Check whether previous character is a C-language symbol.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsPrevCSym( bool skipBlanks )
		{
			char ch = PeekBackChar( skipBlanks );
			return char.IsLetterOrDigit( ch ) || ch == '_';
		}
		
		/// <summary>
		/// Check whether preview character is a symbol, as recognized by the .NET framework.
		/// </summary>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Character matches ?</returns>
		public bool IsPrevSymbol( bool skipBlanks )
		{
			char ch = PeekBackChar( skipBlanks );
			return char.IsSymbol( ch ) || char.IsSeparator( ch ) || char.IsPunctuation( ch );
		}
		
		#endregion

		#region Literals ***********************************************************************

		/// <summary>
		/// Get all characters before EOS. Optionally skip blanks.
		/// </summary>
		/// <returns>Characters found.</returns>
		public string GetRemainingContent( bool skipBlanks ) 
		{ 
			// GetLiteral returns null for no characters. This turns that into an empty string,
			// while PeekRemainingContent can still return null.
			string literal = GetLiteral( int.MaxValue, skipBlanks );
			return literal != null ? literal : "";
		}

		/// <summary>
		/// Peek all characters before EOS. Optionally skip blanks.
		/// </summary>
		/// <returns>Characters found.</returns>
		public string PeekRemainingContent( bool skipBlanks ) { return PeekLiteral( int.MaxValue, skipBlanks ); }

		/// <summary>
		/// Get up to <paramref name="maxLength"/> characters or all characters before EOS. 
		/// Optionally skip blanks.
		/// </summary>
		/// <param name="maxLength">Maximum length.</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Characters found.</returns>
		public string GetLiteral( int maxLength, bool skipBlanks )
		{
			if ( skipBlanks )
				SkipBlanks();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The loop also stops at EosChar, so int.MaxValue means "read up to the end".
			for ( int i = 0; i < maxLength; i++ )
			{
				char ch = GetChar();
				if ( ch == EosChar )
					break;
				sb.Append( ch );
			}
			string str = sb.ToString();
			// An empty result is returned as null so callers can tell "nothing there" from a real
			// match.
			return str.Length > 0 ? str : null;
		}

		/// <summary>
		/// Peek up to <paramref name="maxLength"/> characters or all characters before EOS. 
		/// Optionally skip blanks.
		/// </summary>
		/// <param name="maxLength">Maximum length.</param>
		/// <param name="skipBlanks">optionally skip blanks first.</param>
		/// <returns>Characters found.</returns>
		public string PeekLiteral( int maxLength, bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetLiteral( maxLength, skipBlanks );
		}

		/// <summary>
		/// Skip a string literal, if found.
		/// </summary>
		/// <param name="lit">Literal to skip.</param>
		/// <param name="ignoreCase">Ignore case ?</param>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Found ?</returns>
		public bool SkipLiteral( string lit, bool ignoreCase, bool skipBlanks )
		{
			RFDebug.NotNull( lit );
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				// An empty literal always matches, and then only the leading blanks are consumed
				// when skipBlanks is set.
				if ( lit.Length > 0 )
				{
					// skipBlanks is passed again here after the blanks were already skipped above.
					// The remaining characters must follow with no gaps.
					if ( ! SkipChar( lit[0], ignoreCase, skipBlanks ) )
						return false;
					for ( int i = 1; i < lit.Length; i++ )
						if ( ! SkipChar( lit[i], ignoreCase, false ) )
							return false;
				}
				// success
				ap.KeepNew();
				return true;
			}
		}

		/// <summary>
		/// Check, whether next few characters match a literal.
		/// </summary>
		/// <param name="lit">Literal.</param>
		/// <param name="ignoreCase">Ignore case?</param>
		/// <param name="skipBlanks">Optionally skip blanks.</param>
		/// <returns></returns>
		public bool IsNextLiteral( string lit, bool ignoreCase, bool skipBlanks )
		{
			RFDebug.NotNull( lit );
			using ( GetAutoPosition() )
				return SkipLiteral( lit, ignoreCase, skipBlanks );
		}

		/// <summary>
		/// Skip a group of strings, if found.
		/// </summary>
		/// <param name="ignoreCase">Ignore case ?</param>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <param name="literals">Literals to skip.</param>
		/// <returns>All found ?</returns>
		public bool SkipLiterals( bool ignoreCase, bool skipBlanks, params string[] literals )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				foreach ( string lit in literals )
				{
					RFDebug.NotNull( lit );
					if ( ! SkipLiteral( lit, ignoreCase, skipBlanks ) )
						return false;
				}
				// success
				ap.KeepNew();
				return true;
			}
		}

		/// <summary>
		/// Check, whether next few characters match a group of literals.
		/// </summary>
		/// <param name="ignoreCase">Ignore case?</param>
		/// <param name="skipBlanks">Optionally skip blanks.</param>
		/// <param name="literals">Literals.</param>
		/// <returns></returns>
		public bool IsNextLiterals( bool ignoreCase, bool skipBlanks, params string[] literals )
		{
			using ( GetAutoPosition() )
				return SkipLiterals( ignoreCase, skipBlanks, literals );
		}

		/// <summary>
		/// Get longest literal from literal set within a string. 
		/// </summary>
		/// <param name="litSet">Literal set.</param>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Literal found in set or null.</returns>
		public string GetLiteralFromSet( LiteralSet litSet, bool skipBlanks )
		{
			RFDebug.NotNull( litSet );
			// Only as many characters as the longest literal in the set are sampled, so
			// FindLongestMatch can match no more than that.
			string sample = PeekLiteral( litSet.MaxLiteralLenght, skipBlanks );
			if ( sample == null )
				return null;
			string found = litSet.FindLongestMatch( sample );
			if ( found == null )
				return null;
			// The match is skipped ignoring case, no matter how FindLongestMatch compared the
			// sample.
			SkipLiteral( found, true, skipBlanks );
			return found;
		}

		/// <summary>
		/// Peek longest literal from literal set within a string. 
		/// </summary>
		/// <param name="litSet">Literal set.</param>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Literal found in set or null.</returns>
		public string PeekLiteralFromSet( LiteralSet litSet, bool skipBlanks ) 
		{
			RFDebug.NotNull( litSet );
			using ( GetAutoPosition() )
				return GetLiteralFromSet( litSet, skipBlanks );
		}

		/// <summary>
		/// Skip a literal from literal set within a string. 
		/// </summary>
		/// <param name="litSet">Literal set.</param>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Found ?</returns>
		public bool SkipLiteralFromSet( LiteralSet litSet, bool skipBlanks ) 
		{
			RFDebug.NotNull( litSet );
			return GetLiteralFromSet( litSet, skipBlanks ) != null;
		}

		/// <summary>
		/// Check whether one of the literals from literal set is next,
		/// </summary>
		/// <param name="litSet">Literal set.</param>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>One found ?</returns>
		public bool IsNextLiteralFromSet( LiteralSet litSet, bool skipBlanks )
		{
			RFDebug.NotNull( litSet );
			return PeekLiteralFromSet( litSet, skipBlanks ) != null;
		}

		#endregion

		#region Tokens *************************************************************************
		
		/// <summary>
		/// Get symbolic token.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string GetSymbolToken( bool skipBlanks ) 
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				// Only one symbol character is taken, so "==" becomes two tokens.
				if ( IsNextSymbol( false ) )
				{
					string token = GetChar( false ).ToString();
					ap.KeepNew();
					return token;
				}
			}
			return null;
		}

		/// <summary>
		/// Peek symbolic token.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string PeekSymbolToken( bool skipBlanks ) 
		{
			using ( GetAutoPosition() )
				return GetSymbolToken( skipBlanks );
		}

		/// <summary>
		/// Skip a symbol token.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Found ?</returns>
		public bool SkipSymbolToken( bool skipBlanks ) 
		{
			return GetSymbolToken( skipBlanks ) != null;
		}

		/// <summary>
		/// Get C symbol.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <param name="includeDots">dot chars are part of c-symbol ?</param>
		/// <returns>Token found or null.</returns>
		public string GetCSymToken( bool skipBlanks, bool includeDots )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				if ( IsNextCSym( false, includeDots ) )
				{
					System.Text.StringBuilder buf = new System.Text.StringBuilder();
					do
						buf.Append( GetChar() );
					while ( IsNextCSym( false, includeDots ) );
					ap.KeepNew();
					return buf.ToString();
				}
			}
			return null;
		}

		/// <summary>
		/// Peek C symbol.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <param name="includeDots">dot chars are part of c-symbol ?</param>
		/// <returns>Token found or null.</returns>
		public string PeekCSymToken( bool skipBlanks, bool includeDots )
		{
			using ( GetAutoPosition() )
				return GetCSymToken( skipBlanks, includeDots );
		}

		/// <summary>
		/// Skip C symbol.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <param name="includeDots">dot chars are part of c-symbol ?</param>
		/// <returns>Found ?</returns>
		public bool SkipCSymToken( bool skipBlanks, bool includeDots )
		{
			return GetCSymToken( skipBlanks, includeDots ) != null;
		}

		/// <summary>
		/// Get symbol or alpha-numeric characters.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string GetToken( bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				// Symbols are tested before letters and digits, and a symbol token is always a
				// single character.
				if ( IsNextSymbol( false ) )
				{
					string token = GetChar().ToString();
					ap.KeepNew();
					return token;
				}
				else if ( IsNextAlphaDigit( false ) )
				{
					System.Text.StringBuilder buf = new System.Text.StringBuilder();
					do
						buf.Append( GetChar() );
					while ( IsNextAlphaDigit( false ) );
					ap.KeepNew();
					return buf.ToString();
				}
			}
			return null;
		}

		/// <summary>
		/// Peek symbol or alpha-numeric characters.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string PeekToken( bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetToken( skipBlanks );
		}
		
		/// <summary>
		/// Skip symbolic or alpha-numeric token.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Found ?</returns>
		public bool SkipToken( bool skipBlanks )
		{
			return GetToken( skipBlanks ) != null;
		}

		/// <summary>
		/// Get alphabetic characters.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string GetAlphaToken( bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				if ( ! IsNextAlpha( false ) )
					return null;
				System.Text.StringBuilder buf = new System.Text.StringBuilder();
				do
					buf.Append( GetChar() );
				while ( IsNextAlpha( false ) );
				ap.KeepNew();
				return buf.ToString();
			}
		}

		/// <summary>
		/// Peek alphabetic characters.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string PeekAlphaToken( bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetAlphaToken( skipBlanks );
		}

		/// <summary>
		/// Skip alphabetic token.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Found ?</returns>
		public bool SkipAlphaToken( bool skipBlanks )
		{
			return GetAlphaToken( skipBlanks ) != null;
		}

		/// <summary>
		/// Get name token. Name must start with at least one alphabetic character, may optionally contain
		/// digits and, dependent on parameter, include-dots.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <param name="includeDots">dot chars are part of name ?</param>
		/// <returns>Token found or null.</returns>
		public string GetNameToken( bool skipBlanks, bool includeDots )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				// A name must start with a letter. Later characters may be letters, digits, '_'
				// and, with includeDots, '.', so "a1.b_c" is one name.
				if ( ! IsNextAlpha( false ) )
					return null;
				System.Text.StringBuilder buf = new System.Text.StringBuilder();
				do
					buf.Append( GetChar() );
				while( IsNextCSym( false, includeDots ) );
				ap.KeepNew();
				return buf.ToString();
			}
		}

		/// <summary>
		/// Peek name token. Name must start with at least one alphabetic character, may optionally contain
		/// digits and, dependent on parameter, include-dots.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <param name="includeDots">dot chars are part of name ?</param>
		/// <returns>Token found or null.</returns>
		public string PeekNameToken( bool skipBlanks, bool includeDots )
		{
			using ( GetAutoPosition() )
				return GetNameToken( skipBlanks, includeDots );
		}

		/// <summary>
		/// Skip name token. Name must start with at least one alphabetic character, may optionally contain
		/// digits and, dependent on parameter, include-dots.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <param name="includeDots">dot chars are part of name ?</param>
		/// <returns>Found ?</returns>
		public bool SkipNameToken( bool skipBlanks, bool includeDots )
		{
			return GetNameToken( skipBlanks, includeDots ) != null;
		}

		/// <summary>
		/// Get unsigned integer (i.e. natural number).
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string GetNumToken( bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				// Only digits are taken, with no sign or dot, so "12.5" yields "12".
				if ( ! IsNextDigit( false ) )
					return null;
				System.Text.StringBuilder buf = new System.Text.StringBuilder();
				do
					buf.Append( GetChar() );
				while ( IsNextDigit( false ) );
				ap.KeepNew();
				return buf.ToString();
			}
		}

		/// <summary>
		/// Peek unsigned integer (i.e. natural number).
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string PeekNumToken( bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetNumToken( skipBlanks );
		}
		
		/// <summary>
		/// Skip unsigned integer (i.e. natural number).
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Found ?</returns>
		public bool SkipNumToken( bool skipBlanks )
		{
			return GetNumToken( skipBlanks ) != null;
		}

		/// <summary>
		/// Get sign character (+ or -).
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string GetSignToken( bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				// The sign is tested by peeking, so KeepNew can be called before GetChar. At that
				// point the sign is known to be there.
				if ( ! ( IsNextChar( '+', false, false ) || IsNextChar( '-', false, false ) ) )
					return null;
				ap.KeepNew();
				return GetChar().ToString();
			}
		}

		/// <summary>
		/// Peek sign character (+ or -).
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string PeekSignToken( bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetSignToken( skipBlanks );
		}

		/// <summary>
		/// Skip sign character (+ or -).
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>found ?</returns>
		public bool SkipSignToken( bool skipBlanks )
		{
			return GetSignToken( skipBlanks ) != null;
		}

		/// <summary>
		/// Get signed or unsigned integer.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string GetInt( bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				// A sign with no digits after it, as in "-x", makes the whole call fail. The
				// restore point then gives the sign back as well.
				string sign = GetSignToken( false );
				string num = GetNumToken( false );
				if ( num == null )
					return null;
				ap.KeepNew();
				return sign != null ? sign + num : num;
			}
		}

		/// <summary>
		/// Peek signed or unsigned integer.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string PeekInt( bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetInt( skipBlanks );
		}

		/// <summary>
		/// Skip signed or unsigned integer.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>found</returns>
		public bool SkipInt( bool skipBlanks )
		{
			return GetInt( skipBlanks ) != null;
		}

		/// <summary>
		/// Get 'decimal' token, i.e. a sequence of digits, optionally containing 
		/// a radix character (.). Any token must contain at least one digit.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string GetDecimal( bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();

				// The integer part may be missing when a dot follows, so ".5" is accepted. A lone
				// "." fails, because the fractional digits are then missing as well.
				string intPart = GetInt( false );
				bool hasDot = SkipChar( '.', false, false );

				// Neither digits nor a dot were found. Returning here restores the position, so a
				// sign that GetInt may have consumed is given back.
				if ( intPart == null && ! hasDot )
					return null;

				string fracPart = hasDot ? GetNumToken( false ) : null;

				// A dot with no digits on either side, such as "." or "-.", is rejected. "5." is
				// still accepted and returned as "5.".
				if ( intPart == null && fracPart == null )
					return null;

				System.Text.StringBuilder buf = new System.Text.StringBuilder();
				if ( intPart != null )
					buf.Append( intPart );
				if ( hasDot )
					buf.Append( "." );
				if ( fracPart != null )
					buf.Append( fracPart );

				ap.KeepNew();
				return buf.ToString();
			}
		}

		/// <summary>
		/// Peek 'decimal' token, i.e. a sequence of digits, optionally containing 
		/// a radix character (.). Any token must contain at least one digit.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string PeekDecimal( bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetDecimal( skipBlanks );
		}

		/// <summary>
		/// Skip 'decimal' token, i.e. a sequence of digits, optionally containing 
		/// a radix character (.). Any token must contain at least one digit.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Found ?</returns>
		public bool SkipDecimal( bool skipBlanks )
		{
			return GetDecimal( skipBlanks ) != null;
		}

		/// <summary>
		/// Get floating point token.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string GetFloat( bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();

				// The mantissa must parse or nothing is consumed. Once it does, it is committed,
				// so a failed exponent below cannot undo it.
				string mant = GetDecimal( false );
				if ( mant == null )
					return null;

				ap.KeepNew();

				string exp = "";
				// The exponent has its own restore point. In "1.5e" or "2ex" the 'e' is put back
				// and only "1.5" or "2" is returned.
				using ( IAutoPosition ap2 = GetAutoPosition() )
				{
					if ( IsNextChar( 'e', true, false ) )
					{
						char ch = GetChar();
						// The exponent is read as a decimal, so a sign and a fraction are both
						// accepted there: "1e-2" and "1e2.5" both match whole.
						string intPart = GetDecimal( false );
						if ( intPart != null )
						{
							exp = ch.ToString() + intPart;
							ap2.KeepNew();
						}
					}
				}

				return mant + exp;
			}
		}

		/// <summary>
		/// Peek floating point token.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Token found or null.</returns>
		public string PeekFloat( bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetFloat( skipBlanks );
		}

		/// <summary>
		/// Skip floating point token.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks before.</param>
		/// <returns>Found ?</returns>
		public bool SkipFloat( bool skipBlanks )
		{
			return GetFloat( skipBlanks ) != null;
		}

		#endregion

		#region Delimiters *********************************************************************

		/// <summary>
		/// Get all character up to delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string GetUpToDelimiter( char delimiter, bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				while ( true )
				{
					char ch = GetChar();
					if ( ch == delimiter )
						break;
					if ( ch == EosChar )
						return null;
					sb.Append( ch );
				}
				ap.KeepNew();
				return sb.ToString();
			}
		}

		/// <summary>
		/// Peek all character up to delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string PeekUpToDelimiter( char delimiter, bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetUpToDelimiter( delimiter, skipBlanks );
		}

		/// <summary>
		/// Skip all character up to delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipUpToDelimiter( char delimiter, bool skipBlanks )
		{
			return GetUpToDelimiter( delimiter, skipBlanks ) != null;
		}

		/// <summary>
		/// Tokenize the strings using the given delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter character.</param>
		/// <returns>Token list.</returns>
		public string[] Tokenize( char delimiter )
		{
			System.Collections.ArrayList tokens = new System.Collections.ArrayList();
			
			while ( true )
			{
				// Each piece up to a delimiter is collected. The first failure leaves the position
				// after the last delimiter, and the remainder becomes the final token.
				string token = GetUpToDelimiter( delimiter, false );
				if ( token == null )
					break;
				tokens.Add( token );
			}
			// GetRemainingContent never returns null, so an empty string is always added last.
			// "a,b" gives ["a","b",""], but "a,b," also ends in "".
			string last = GetRemainingContent( false );
			if ( last != null )
				tokens.Add( last );
			
			return (string[])tokens.ToArray( typeof( string ) );
		}
		
		/// <summary>
		/// Tokenize the strings using white space (!char.IsWhiteSpace() )
		/// </summary>
		/// <returns>Token list.</returns>
		public string[] Tokenize()
		{
			System.Collections.ArrayList tokens = new System.Collections.ArrayList();
			
			while ( true )
			{
				// Blanks between tokens are dropped. A symbol character forms a one-character
				// token, and letters and digits run together, so "ab+1" gives ["ab","+","1"].
				string token = GetToken( true );
				if ( token == null )
					break;
				tokens.Add( token );
			}
			
			return (string[])tokens.ToArray( typeof( string ) );
		}

		/// <summary>
		/// Get all character up to delimiter.
		/// </summary>
		/// <param name="delimiterSet">Delimiter set to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <param name="delimiterFound" type="out"> the delimiter found</param>
		/// <returns>Found string or null.</returns>
		public string GetUpToDelimiterFromSet( CharacterSet delimiterSet, bool skipBlanks, out char delimiterFound )
		{
			RFDebug.NotNull( delimiterSet );
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				while ( true )
				{
					char ch = GetChar();
					// The set is tested before the end check, so an EosChar in the set counts as a
					// found delimiter rather than as failure.
					if ( delimiterSet[ ch ] )
					{
						delimiterFound = ch;
						break;
					}
					// delimiterFound is set on both paths because it is an out parameter. On
					// failure it holds EosChar and the result is null.
					if ( ch == EosChar )
					{
						delimiterFound = EosChar;
						return null;
					}
					sb.Append( ch );
				}
				ap.KeepNew();
				return sb.ToString();
			}
		}

		/// <summary>
		/// Peek all character up to delimiter.
		/// </summary>
		/// <param name="delimiterSet">Delimiter set to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <param name="delimiterFound" type="out"> the delimiter found</param>
		/// <returns>Found string or null.</returns>
		public string PeekUpToDelimiterFromSet( CharacterSet delimiterSet, bool skipBlanks, out char delimiterFound )
		{
			RFDebug.NotNull( delimiterSet );
			using ( GetAutoPosition() )
				return GetUpToDelimiterFromSet( delimiterSet, skipBlanks, out delimiterFound );
		}

		/// <summary>
		/// Skip all character up to delimiter.
		/// </summary>
		/// <param name="delimiterSet">Delimiter set to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <param name="delimiterFound" type="out"> the delimiter found</param>
		/// <returns>Found ?</returns>
		public bool SkipUpToDelimiterFromSet( CharacterSet delimiterSet, bool skipBlanks, out char delimiterFound )
		{
			RFDebug.NotNull( delimiterSet );
			return GetUpToDelimiterFromSet( delimiterSet, skipBlanks, out delimiterFound ) != null;
		}

		/// <summary>
		/// Get all character up to coded delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string GetUpToCodedDelimiter( char delimiter, bool skipBlanks )
		{
			// The delimiter must differ from the end-of-string character, because a doubled
			// delimiter is decoded as one literal delimiter and the loop would otherwise never
			// tell the end apart from data.
			RFDebug.Assert( delimiter != EosChar );
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				while ( true )
				{
					// A doubled delimiter stands for one delimiter in the text, so "a''b'" with
					// delimiter ' yields "a'b" and leaves the parser after the last quote. A
					// single delimiter ends the piece.
					char ch = GetChar();
					if ( ch == delimiter )
						if ( IsNextChar( delimiter, false, false ) )
						{
							sb.Append( delimiter ); 
							SkipChar();
						}
						else
							break;
					else if ( ch == EosChar )
						return null;
					else
						sb.Append( ch );
				}
				ap.KeepNew();
				return sb.ToString();
			}
		}

		/// <summary>
		/// Peek all character up to coded delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string PeekUpToCodedDelimiter( char delimiter, bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetUpToCodedDelimiter( delimiter, skipBlanks );
		}

		/// <summary>
		/// Skip all character up to  coded delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipUpToCodedDelimiter( char delimiter, bool skipBlanks )
		{
			return GetUpToCodedDelimiter( delimiter, skipBlanks ) != null;
		}

		#endregion

		#region Delimiters/escape **************************************************************

		/// <summary>
		/// Get all character up to escaped delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="escape">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string GetUpToDelimiterEsc( char delimiter, char escape, bool skipBlanks )
		{
			RFDebug.Assert( escape != EosChar );
			// When the escape equals the delimiter, escaping means doubling it, so the
			// coded-delimiter rules apply instead of the escape loop below.
			if ( escape == delimiter )
				return GetUpToCodedDelimiter( delimiter, skipBlanks );
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				while ( true )
				{
					// The escape test runs before the delimiter test, so an escaped delimiter is
					// kept as data. With delimiter ' and escape \, "a\'b'" gives "a'b".
					char ch = GetChar();
					if ( ch == escape )
					{
						// An escape as the last character has nothing to escape, so the whole read
						// fails and the position is restored.
						if ( IsEOS() )
							return null;
						sb.Append( GetChar() );
					}
					else if ( ch == delimiter )
						break;
					else if ( ch == EosChar )
						return null;
					else
						sb.Append( ch );
				}
				ap.KeepNew();
				return sb.ToString();
			}
		}

		/// <summary>
		/// Peek all character up to escaped delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="escape">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string PeekUpToDelimiterEsc( char delimiter, char escape, bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetUpToDelimiterEsc( delimiter, escape, skipBlanks );
		}

		/// <summary>
		/// Skip all character up to escaped delimiter.
		/// </summary>
		/// <param name="delimiter">Delimiter to look for.</param>
		/// <param name="escape">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipUpToDelimiterEsc( char delimiter, char escape, bool skipBlanks )
		{
			return GetUpToDelimiterEsc( delimiter, escape, skipBlanks ) != null;
		}

		/// <summary>
		/// Get all character up to delimiter from a set.
		/// </summary>
		/// <param name="delimiterSet">Delimiter set to look for.</param>
		/// <param name="escape">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string GetUpToDelimiterFromSetEsc( CharacterSet delimiterSet, char escape, bool skipBlanks )
		{
			RFDebug.NotNull( delimiterSet );
			RFDebug.Assert( escape != EosChar );
			// The escape must not be in the delimiter set, or the escape branch would hide that
			// delimiter and it could never end the piece.
			RFDebug.Assert( ! delimiterSet[ escape ] );
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				while ( true )
				{
					char ch = GetChar();
					if ( ch == escape )
					{
						if ( IsEOS() )
							return null;
						sb.Append( GetChar() );
					}
					else if ( delimiterSet[ ch ] )
						break;
					else if ( ch == EosChar )
						return null;
					else
						sb.Append( ch );
				}
				ap.KeepNew();
				return sb.ToString();
			}
		}

		/// <summary>
		/// Peek all character delimiter from a set.
		/// </summary>
		/// <param name="delimiterSet">Delimiter to look for.</param>
		/// <param name="escape">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string PeekUpToDelimiterFromSetEsc( CharacterSet delimiterSet, char escape, bool skipBlanks )
		{
			RFDebug.NotNull( delimiterSet );
			using ( GetAutoPosition() )
				return GetUpToDelimiterFromSetEsc( delimiterSet, escape, skipBlanks );
		}

		/// <summary>
		/// Skip all character up to delimiter from a set.
		/// </summary>
		/// <param name="delimiterSet">Delimiter set to look for.</param>
		/// <param name="escape">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipUpToDelimiterFromSetEsc( CharacterSet delimiterSet, char escape, bool skipBlanks )
		{
			RFDebug.NotNull( delimiterSet );
			return GetUpToDelimiterFromSetEsc( delimiterSet, escape, skipBlanks ) != null;
		}

		#endregion

		#region Literal/delimiter **************************************************************

		/// <summary>
		/// Get all character up to literal.
		/// </summary>
		/// <param name="lit">Literal to look for.</param>
		/// <param name="ignoreCase">Ignore case while seaching literal?</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string GetUpToLiteral( string lit, bool ignoreCase, bool skipBlanks )
		{
			RFDebug.NotNull( lit );
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// At each position the literal is tried first. Only if it fails is one character
				// moved into the result, so the literal itself is consumed but left out of the
				// returned text.
				while ( ! SkipLiteral( lit, ignoreCase, false ) )
				{
					// Reaching the end without seeing the literal fails, and everything read so
					// far is given back.
					if ( IsEOS() ) // looking for literal, but reached EOS
						return null;
					sb.Append( GetChar() );
				}
				ap.KeepNew();
				return sb.ToString();
			}
		}

		/// <summary>
		/// Peek all character up to literal.
		/// </summary>
		/// <param name="lit">Literal to look for.</param>
		/// <param name="ignoreCase">Ignore case while seaching literal?</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string PeekUpToLiteral( string lit, bool ignoreCase, bool skipBlanks )
		{
			RFDebug.NotNull( lit );
			using ( GetAutoPosition() )
				return GetUpToLiteral( lit, ignoreCase, skipBlanks );
		}

		/// <summary>
		/// Skip all character up to literal.
		/// </summary>
		/// <param name="lit">Literal to look for.</param>
		/// <param name="ignoreCase">Ignore case while seaching literal?</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipUpToLiteral( string lit, bool ignoreCase, bool skipBlanks )
		{
			RFDebug.NotNull( lit );
			return GetUpToLiteral( lit, ignoreCase, skipBlanks ) != null;
		}

		/// <summary>
		/// Get all character up to literal from literal set.
		/// </summary>
		/// <param name="litSet">Literal set to compare to.</param>
		/// <param name="litFound" type="out">Literal found in the set.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string GetUpToLiteralFromSet( LiteralSet litSet, out string litFound, bool skipBlanks )
		{
			RFDebug.NotNull( litSet );
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				while ( true )
				{
					// skipBlanks is passed on at every step, so blanks before each candidate
					// literal are skipped while searching. If no literal follows them, GetChar
					// then takes the first of those blanks.
					string found = GetLiteralFromSet( litSet, skipBlanks );
					if ( found != null )
					{
						litFound = found;
						break;
					}
					if ( IsEOS() ) // looking for literal, but reached EOS
					{
						litFound = null;
						return null;
					}
					sb.Append( GetChar() );
				}
				ap.KeepNew();
				return sb.ToString();
			}
		}

		/// <summary>
		/// Peek all character up to literal from literal set.
		/// </summary>
		/// <param name="litSet">Literal set to compare to.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string PeekUpToLiteralFromSet( LiteralSet litSet, out string litFound, bool skipBlanks )
		{
			RFDebug.NotNull( litSet );
			using ( GetAutoPosition() )
				return GetUpToLiteralFromSet( litSet, out litFound, skipBlanks );
		}

		/// <summary>
		/// Skip all character up to literal from literal set.
		/// </summary>
		/// <param name="litSet">Literal set to compare to.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipUpToLiteralFromSet( LiteralSet litSet, out string litFound, bool skipBlanks )
		{
			RFDebug.NotNull( litSet );
			return GetUpToLiteralFromSet( litSet, out litFound, skipBlanks ) != null;
		}

		#endregion
	
		#region Character-delimited string *****************************************************

		/// <summary>
		/// Get a single- or double-quoted string.
		/// </summary>
		/// <param name="quotesChar">Delimiter character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string GetString( char quotesChar, bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				string str = string.Empty;
				// If the first character is not the quote, null is returned and the position is
				// restored.
				if ( GetChar() == quotesChar )
				{
					// Quotes inside the string cannot be escaped. The first repeated quote ends
					// it, and an unterminated string returns null and restores the position.
					str = GetUpToDelimiter( quotesChar, false );
					if ( str == null )
						return null;
				}
				else
					return null;
				ap.KeepNew();
				return str;
			}
		}

		/// <summary>
		/// Peek a single- or double-quoted string.
		/// </summary>
		/// <param name="quotesChar">Delimiter character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string PeekString( char quotesChar, bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetString( quotesChar, skipBlanks );
		}

		/// <summary>
		/// Skip a single- or double-quoted string.
		/// </summary>
		/// <param name="quotesChar">Delimiter character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipString( char quotesChar, bool skipBlanks )
		{
			return GetString( quotesChar, skipBlanks ) != null;
		}

		/// <summary>
		/// Get a single- or double-quoted string, with escape character.
		/// </summary>
		/// <param name="quotesChar">Delimiter character.</param>
		/// <param name="esc">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string GetStringEsc( char quotesChar, char esc, bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				if ( skipBlanks )
					SkipBlanks();
				string str = string.Empty;
				// As in GetString, a character that is not a quote returns null.
				if ( GetChar() == quotesChar )
				{
					str = GetUpToDelimiterEsc( quotesChar, esc, false );
					if ( str == null )
						return null;
				}
				else
					return null;
				ap.KeepNew();
				return str;
			}
		}

		/// <summary>
		/// Peek a single- or double-quoted string, with escape character.
		/// </summary>
		/// <param name="quotesChar">Delimiter character.</param>
		/// <param name="esc">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found string or null.</returns>
		public string PeekStringDelimitedEsc( char quotesChar, char esc, bool skipBlanks )
		{
			using ( GetAutoPosition() )
				return GetStringEsc( quotesChar, esc, skipBlanks );
		}

		/// <summary>
		/// Skip a single- or double-quoted string, with escape character.
		/// </summary>
		/// <param name="quotesChar">Delimiter character.</param>
		/// <param name="esc">Escape character.</param>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns>Found ?</returns>
		public bool SkipStringDelimitedEsc( char quotesChar, char esc, bool skipBlanks )
		{
			return GetStringEsc( quotesChar, esc, skipBlanks ) != null;
		}

		#endregion

		#region Single characters **************************************************************

		/// <summary>
		/// Get a numeric digit.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns></returns>
		public string GetDigit( bool skipBlanks )
		{
			using ( IAutoPosition ap = GetAutoPosition() )
			{
				// Skipped blanks are restored along with the character when it is not a digit.
				char ch = GetChar( skipBlanks );
				if ( ! char.IsDigit( ch ) )
					return null;
				ap.KeepNew();
				return ch.ToString();
			}
		}

		/// <summary>
		/// Peek a numeric digit.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns></returns>
		public string PeekDigit( bool skipBlanks )
		{
			using ( GetAutoPosition() )
			{
				char ch = GetChar( skipBlanks );
				if ( ! char.IsDigit( ch ) )
					return null;
				return ch.ToString();
			}
		}

		/// <summary>
		/// Skip a numeric digit.
		/// </summary>
		/// <param name="skipBlanks">Optionally skip blanks first.</param>
		/// <returns></returns>
		public bool SkipDigit( bool skipBlanks )
		{
			return GetDigit( skipBlanks ) != null;
		}
		#endregion
	}
}
