/*
 * Simple text token with char and string forms, an IsChar flag, and writing to a StringBuilder.
 */
using System.Text;

namespace CU
{
	/// <summary>
	/// Token textuel simple 
	/// </summary>
	public interface IStrLiteral	
	{
		#region public methods
		bool	CanWrite();
		void	Write(StringBuilder sb);
		char AsChar	{ get; }
		string AsString	{ get; }
		bool IsChar { get; }
		#endregion
	}
}
