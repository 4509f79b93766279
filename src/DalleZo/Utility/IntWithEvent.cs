/*
 * An int-typed ValueWithEvent whose default domain accepts int or null and starts null.
 */
using System;

namespace DalleZo.Utility
{
	public class IntWithEvent: ValueWithEvent
	{
        public static ValueDomain ourDefaultDomain = new ValueDomain(typeof(int), null);
	
		#region value access

        public IntWithEvent(): base(ourDefaultDomain)
        {
        }

        public IntWithEvent(IntWithEvent other): base(other)
        {
        }

        public IntWithEvent(int val): base(ourDefaultDomain, val)
		{
		}

        public IntWithEvent(ValueDomain domain): base(domain)
		{
		}
	
        public IntWithEvent(ValueDomain domain, double val): base(domain, val)
		{
		}

        public override IValueWithEvent Clone()
        {
            return new IntWithEvent(this);
        }
	    
        public int Value
		{
			get 
            {
                // Throws on a null store, whereas SafeValue returns NaN there.
                return (int)ObjValue; 
            }
			set
			{
				ObjValue = value;
			}
		}

        // alias for the Value
        public double SafeValue
        {
            get
            {
                // The int is widened to double so that NaN can stand for an unset value.
                return (IsNull) ? Double.NaN : Value;
                    
            }
        }
        #endregion
    }
}
