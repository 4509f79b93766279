using System.Collections.Generic;
using System.Text;

namespace CU
{
	/// <summary>
	/// Interface de conversion d'un token en valeur d'un type donné.
	/// </summary>
	public interface IStrValue<T>	: IStrToken , IStrRecognizer
	{
		#region public methods
		/// <summary>
		/// Peek variants leave s untouched while Read variants advance s past what was parsed.
		/// </summary>
		bool	PeekValue(StrView s, out T value);
		bool	ReadValue(ref StrView s, out T value);
		void	WriteValue(StringBuilder sb, T value);
		/// <summary>
		/// Each parsed item is passed to cbAddItem, so the caller decides where list items are
		/// stored.
		/// </summary>
		bool	PeekList(StrView s, DAddValue<T> cbAddItem);
		bool	ReadList(ref StrView s, DAddValue<T> cbAddItem);
		void	WriteList(StringBuilder sb, IEnumerable<T> values);
		#endregion
	}
}
