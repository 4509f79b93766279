/*
 * Loadable and savable list of named values, addressed by name or by position. Values can be
 * cleared or set one at a time or all together, and an event carrying a string is raised on
 * change.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Records are list of params.
	/// </summary>
	public interface ICoreRecord : IStrLoadSaveExt
	{
		#region public properties
		int IndexOfName(string name);
		ICoreArrayViewT<string>		Names	{ get; }
		ICoreArrayViewT<object>		Values	{ get; }
		int Count { get; }
		string	GetNameAt(int index);
		object	GetValueAt(int intdex);
		object	GetValue(string name);
		bool	ClearValueAt(int index);
		bool	ClearValue(string name);
		bool	ClearValues();
		bool	SetValueAt(int index, object value);
		bool	SetValue(string name, object value);
		bool	SetValues(object[] values);
		#endregion

		#region public events
		event Action<string> ValueChanged;
		#endregion
	}
}
