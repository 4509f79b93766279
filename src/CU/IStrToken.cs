/*
 * Recognizer with char and string forms that tests whether its token is next in a view, and peeks,
 * skips or reads it. Skip and Read take the view by ref, so they can move the caller's view.
 */
using System.Text;

namespace CU
{
	/// <summary>
	/// Reconnait un token
	/// Décode un token.
	/// </summary>
	public interface IStrToken	: IStrRecognizer
	{
		#region public properties
		bool IsChar { get; }
		char AsChar	{ get; }
		string AsString	{ get; }
		#endregion

		#region public methods
		bool	IsNext(StrView	s);
		bool	Skip(ref StrView	s);
		StrView	Peek(StrView	s);
		StrView	Read(ref StrView s);
		bool	CanWrite();
		void	Write(StringBuilder sb);
		#endregion
	}
}
