/*
 * Holds an InstrumentType as an event-carrying value. All default-constructed instances share one
 * static ValueDomain whose default is UNKNOWN_TYPE.
 */
using DalleZo.Utility;

namespace DalleZo.Avalanche.BlackScholes
{
    public class InstrumentTypeWithEvent : ValueWithEvent
    {
        static private ValueDomain ourDefaultDomain = new ValueDomain(typeof(InstrumentType), InstrumentType.UNKNOWN_TYPE);

        public InstrumentTypeWithEvent() : base(ourDefaultDomain)
        {
        }

        /// <summary>
        /// Clone uses this copy constructor.
        /// </summary>
        public InstrumentTypeWithEvent(InstrumentTypeWithEvent other) : base(other)
        {
        }

        public InstrumentTypeWithEvent( InstrumentType val) : base(ourDefaultDomain, val)
        {
        }

        public override IValueWithEvent Clone()
        {
            return new InstrumentTypeWithEvent( this);
        }
        public InstrumentType Value
        {
            // Casts the stored object, so a value of another type would throw here.
            get => (InstrumentType)ObjValue;
            set => ObjValue = value;
        }
    }
}
