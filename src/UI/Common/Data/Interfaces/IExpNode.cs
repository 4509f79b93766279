/*
 * Describes a disposable expression node with a current value, settable definition text and a
 * changing flag, raising ValueChanging and ValueChanged events.
 */
using System;

namespace UI.Common.Data.Interfaces
{
	public interface IExpNode : IDisposable
	{
		IExpValue Value { get; }
		bool IsChanging { get; }
		string Definition { get; set; }
		event ValueChangingEventHandler ValueChanging;
		event ValueChangedEventHandler ValueChanged;
	}
}
