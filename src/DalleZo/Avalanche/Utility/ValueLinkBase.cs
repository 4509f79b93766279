/*
 * Default IValueLink implementation for subclasses to override. It stores only the creation
 * string. Otherwise Value is null, status stays Downloading with a placeholder description,
 * IsSnapshot reads false, and Refresh and Dispose do nothing. OnValueChanged and OnStatusChanged
 * let subclasses raise the two events.
 */
using DalleZo.Avalanche;

namespace DalleZo.Avalanche.Utility
{
	public class ValueLinkBase : IValueLink
	{
		private string	myCreationString;

		public ValueLinkBase(string creationString)
		{
			myCreationString = creationString;
		}

		////////////////////////////////////////////////////////////////////////

		public virtual object	Value
		{
			get
			{
				return null;
			}
		}

		public event ValueChangedEventHandler	ValueChangedEvent;

		protected virtual void OnValueChanged()
		{
			if (ValueChangedEvent != null)
				ValueChangedEvent(this);
		}

		////////////////////////////////////////////////////////////////////////

		public virtual StatusCode	StatusCode
		{
			get
			{
				return StatusCode.Downloading;
			}
		}

		public virtual StatusDescription	StatusDescription
		{
			get
			{
				return new SimpleStatusDescription("not implemented");
			}
		}

		public event StatusChanged	StatusChangedEvent;

		protected virtual void OnStatusChanged()
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);
		}

		////////////////////////////////////////////////////////////////////////

		public virtual void Dispose()
		{
		}

		public string CreationString
		{
			get
			{
				return myCreationString;
			}
		}

		////////////////////////////////////////////////////////////////////////

		public virtual bool IsSnapshot
		{
			get
			{
				return false;
			}
			// The setter discards its value, so IsSnapshot keeps reading false unless a subclass
			// overrides both accessors.
			set
			{
			}
		}

		public virtual void Refresh()
		{
		}
	}
}
