/*
 * Represents a null value as a single shared instance whose same-type arithmetic, and
 * multiplication by a count, always yields that instance again.
 */
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    public sealed class NULL : Parameter<NULL>
    {
        private static readonly NULL _instance = new NULL();
        public static NULL Instance => _instance;

        public override object Value => null;

        private NULL()
        {
        }

        /// <summary>
        /// Reports no numeric value, with 0 as the output.
        /// </summary>
        public override bool TryGetDoubleValue(out double value)
        {
            value = 0;
            return false;
        }

        public override NULL Add(NULL addend)
        {
            return Instance;
        }

        public override NULL Divide(NULL divisor)
        {
            return Instance;
        }

        public override IParameter Multuply(long coef)
        {
            return Instance;
        }

        public override NULL Multuply(NULL factor)
        {
            return Instance;
        }

        public override NULL Subtract(NULL subtrahend)
        {
            return Instance;
        }

        public override bool Equals(object obj)
        {
            // Equality goes by type, so NULL is not equal to UNKNOWN even though both report a
            // null Value.
            if (obj is NULL)
                return true;
            return false;
        }

        public override int GetHashCode() => 0;
    }
}
