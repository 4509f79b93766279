/*
 * A DateTime-typed ValueWithEvent. Its default domain accepts DateTime or null and starts null,
 * and writes go through ObjValue for validation and notification.
 */
using System;

namespace DalleZo.Utility
{
	public class DateWithEvent: ValueWithEvent
	{
        public static ValueDomain ourDefaultDomain = new ValueDomain(typeof(DateTime), null);
        
        #region value access
	
        public DateWithEvent(): base(ourDefaultDomain)
        {
        }

        public DateWithEvent(DateWithEvent other): base(other)
        {
        }

        public DateWithEvent(DateTime val): base(ourDefaultDomain, val)
		{
		}
	

        public DateWithEvent(ValueDomain domain): base(domain)
		{
		}
	
        public DateWithEvent(ValueDomain domain, DateTime val): base(domain, val)
		{
		}        

        public override IValueWithEvent Clone()
        {
            return new DateWithEvent(this);
        }
	
        public DateTime Value
		{
			get 
            {
                // Throws when the stored value is null.
                return (DateTime)ObjValue;
            }
			set
			{
				ObjValue = value;
			}
		}

        // alias for the Value
        public DateTime SafeValue
        {
            get
            {
                // Unlike the bool, double and int wrappers, this reads Value directly, so an unset
                // store throws here as well.
                return Value;
            }
        }
        #endregion
    }
}
