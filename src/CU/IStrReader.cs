/*
 * Reader over a StrView Content that peeks, reads or skips a single character, a counted span, or
 * the rest of the text. The Try variants return a flag with an out value. It also exposes
 * end-of-stream, length and Commit.
 */
namespace CU
{
	/// <summary>
	/// Lecture d'objets textuels.
	/// </summary>
	public interface IStrReader
	{
		#region public properties
		StrView Content { get; }
		#endregion

		#region public methods

		#region IStrReader members
		bool Commit(StrView s);
		bool IsEOS { get; }
		int Length { get; }
		bool SkipChar();
		char PeekChar();
		char ReadChar(); 
		bool TryPeekChar(out char ch);
		bool TryReadChar(out char ch);
		bool Skip(int count);
		StrView Peek(int count);
		StrView Read(int count); 
		bool TryPeek(int count, out StrView s);
		bool TryRead(int count, out StrView s); 
		bool SkipToEnd();
		StrView PeekToEnd();
		StrView ReadToEnd();
		#endregion

		#endregion
	}
}
