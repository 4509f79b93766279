/*
 * A bool-typed ValueWithEvent. Its default domain accepts bool or null and gives no default, so a
 * new instance starts null. Writes go through ObjValue, which validates them and raises the change
 * event.
 */
namespace DalleZo.Utility
{
	public class BoolWithEvent: ValueWithEvent
	{
        public static ValueDomain ourDefaultDomain = new ValueDomain(typeof(bool), null);
	
		#region value access

        public BoolWithEvent(): base(ourDefaultDomain)
        {
        }

        public BoolWithEvent(BoolWithEvent other): base(other)
        {
        }

        public BoolWithEvent(bool val): base(ourDefaultDomain, val)
		{
		}

        public BoolWithEvent(ValueDomain domain): base(domain)
		{
		}
	
        public BoolWithEvent(ValueDomain domain, bool val): base(domain, val)
		{
		}

        public override IValueWithEvent Clone()
        {
            return new BoolWithEvent(this);
        }
	    
        public bool Value
		{
			get 
            {
                // Casting a null store throws, so use SafeValue or check IsNull when the value may
                // be unset.
                return (bool)ObjValue;
            }
			set
			{
				ObjValue = value;
			}
		}

        // alias for the Value
        public bool SafeValue
        {
            get
            {
                // Treats an unset value as false.
                return (!IsNull) && Value;
            }
        }

        #endregion
    }
}
