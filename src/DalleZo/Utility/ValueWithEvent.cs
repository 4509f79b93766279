/*
 * A single observable value with optional validation. ObjValue is the write path: it ignores a
 * write equal to the current value, checks the new value against Domain and throws
 * ValueDomainException on failure, then stores it, sets the changed flag and raises
 * ValueChangedEvent. Typed subclasses wrap ObjValue with casts, and Clear and Reset also write
 * through it.
 */
using System;

namespace DalleZo.Utility
{
    public class ValueDomainException: Exception
    {
        /// <summary>
        /// Carries the object, the domain and the rejected value alongside the domain's message.
        /// </summary>
        public readonly ValueWithEvent ValueObject;
        public readonly Object Value;
        public readonly ValueDomain Domain;

        public ValueDomainException(ValueWithEvent source, ValueDomain domain, Object value, string msg) : base(msg)
        {
            ValueObject = source;
            Domain = domain;
            Value = value;
        }
    }

	public class ValueWithEvent: IValueWithEvent
	{
        public readonly ValueDomain Domain;
		#region data members
		
		private bool myChangedFlag;
		
		private object myValue;
		#endregion

		#region ctor
		
		protected ValueWithEvent()
		{			
		}

        protected ValueWithEvent(ValueWithEvent other)
        {
            // Copies the value and domain but not the changed flag or subscribers, so a clone
            // starts unchanged and with no listeners.
            myValue = other.myValue;
            Domain = other.Domain;
        }

        protected ValueWithEvent(Object val)
		{
			// No domain is set, so values of this instance are never checked.
			myValue = val;
        }


		
		protected ValueWithEvent(ValueDomain domain)
		{
			Domain = domain;
			// The default is stored directly, without CheckValue and without raising an event.
			myValue = Domain.DefaultValue;
		}
		
		protected ValueWithEvent(ValueDomain domain, Object val)
		{
		    Domain = domain;
            // Checks before storing, so a bad initial value makes the constructor throw.
            CheckValue(val);
			myValue = val;
		}
		#endregion

        public virtual IValueWithEvent Clone()
        {
            return new ValueWithEvent(this);
        }

		public event ValueChangedEventHandler ValueChangedEvent;

		public bool IsValueChanged
		{
			get { return myChangedFlag; }
		}

		public void ClearValueChangedFlag()
		{
			myChangedFlag = false;
		}

		protected virtual void OnValueChanged()
		{
			myChangedFlag = true;
			if (ValueChangedEvent != null)
				ValueChangedEvent(this);
		}
        public bool IsNull
        {
            get { return ObjValue == null; }
        }

        public void Clear()
        {
            // Throws ValueDomainException when the domain forbids null.
            ObjValue = null;
        }

        public void Reset()
        {
            // With no domain, Reset does the same as Clear.
            ObjValue = (Domain != null) ? Domain.DefaultValue : null;
        }


        public Object ObjValue
		{
			get { return myValue; }
			set	
			{
				// Object.Equals compares boxed values by content, so writing 5 over 5, or null
				// over null, raises nothing.
				if (Object.Equals(value, myValue))
					return;

				CheckValue(value);
				// The value is stored only after the check passes, so a failed write leaves the
				// old value and flag in place.
				myValue = value;

				OnValueChanged();
			}
		}

		#region value validity checking	

		protected bool IsValueValid(Object val, out string errText)
		{
			if (Domain != null)
				return Domain.CheckValue(val, out errText);
			else
			{
				errText = "";
				return true;
			}
		}

		protected bool IsValueValid(Object val)
		{
			string errorText;
			return IsValueValid(val, out errorText);
		}

		protected void CheckValue(Object val)
		{
			string errorText;
			if (!IsValueValid(val, out errorText))
				throw new ValueDomainException(this, Domain, val, errorText);
		}
		#endregion
	}
}
