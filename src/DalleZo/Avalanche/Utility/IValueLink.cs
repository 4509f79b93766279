using System;

using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
	/// <summary>
	/// A hassle-free object that publishes value change events and status updates.
	/// </summary>
	public interface IValueLink : StatusSource, IDisposable
	{
		/// <summary>
		/// Current value; ValueChangedEvent is raised when it changes.
		/// </summary>
		object Value { get; }
		event ValueChangedEventHandler ValueChangedEvent;

		string CreationString { get; }

		/// <summary>
		/// Whether the link serves a snapshot instead of live updates.
		/// </summary>
		bool IsSnapshot { get; set; }

		void Refresh();
	}

	/// <summary>
	/// Delegate ValueChangedEventHandler.
	/// </summary>
	public delegate void ValueChangedEventHandler(IValueLink link);
}
