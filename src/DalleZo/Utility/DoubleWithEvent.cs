/*
 * A double-typed ValueWithEvent whose default domain accepts double or null. Reads turn a missing
 * value into NaN instead of throwing.
 */
using System;

namespace DalleZo.Utility
{
	public class DoubleWithEvent: ValueWithEvent
	{
        public static ValueDomain ourDefaultDomain = new ValueDomain(typeof(double), null);
	
		#region value access

        public DoubleWithEvent(): base(ourDefaultDomain)
        {
        }

        public DoubleWithEvent(DoubleWithEvent other): base(other)
        {
        }

        public DoubleWithEvent(double val): base(ourDefaultDomain, val)
		{
		}
	

        public DoubleWithEvent(ValueDomain domain): base(domain)
		{
		}
	
        public DoubleWithEvent(ValueDomain domain, double val): base(domain, val)
		{
		}
	    
        public override IValueWithEvent Clone()
        {
            return new DoubleWithEvent(this);
        }
	
        public double Value
		{
			get 
            { 
                Object val = ObjValue;
                // Null becomes NaN, so a stored NaN and an unset value read the same; IsNull tells
                // them apart.
                return (val != null) ? (double)val : Double.NaN; 
            }
           	// Object.Equals treats boxed NaN as equal to NaN, so writing NaN over NaN raises no
           	// change event.
           	set { ObjValue = value; }
		}

        // alias for the Value
        public double SafeValue
        {
            get
            {
                return (IsNull) ? Double.NaN : Value;
            }
        }

        #endregion
    }
}
