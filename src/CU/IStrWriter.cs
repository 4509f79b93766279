using System;

namespace CU
{
	/// <summary>
	/// Buffer de texte pour écriture.
	/// </summary>
	public interface IStrWriter
	{
		#region public properties
		int Length { get; }
		#endregion

		#region public methods
		void Clear();
		/// <summary>
		/// Each Append returns an int from the writer, like Encode.
		/// </summary>
		int Append(char ch);
		int Append(StrView s);
		int Append(string s);
		#endregion
	}
}
