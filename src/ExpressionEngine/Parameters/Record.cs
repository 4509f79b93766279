/*
 * Wraps an arbitrary object whose public members can be read by name, while every arithmetic
 * operation throws NotSupportedEEException.
 */
using System;
using System.Reflection;
using System.Text;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    public sealed class Record : Parameter
    {
        private readonly object _value;
        public override object Value => _value;

        public Record(object value)
        {
            _value = value;
        }

        public override IParameter Add(IParameter addend)
        {
            throw new NotSupportedEEException("Unable to add records.");
        }

        public override IParameter Divide(IParameter divisor)
        {
            throw new NotSupportedEEException("Unable to divide records.");
        }

        public override IParameter Multuply(long coef)
        {
            throw new NotSupportedEEException("Unable to multuply records.");
        }

        public override IParameter Multuply(IParameter factor)
        {
            throw new NotSupportedEEException("Unable to multuply records.");
        }

        public override IParameter Subtract(IParameter subtrahend)
        {
            throw new NotSupportedEEException("Unable to subtract records.");
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            // The identifier is used as a String, converting it when it is not one already.
            if (!identifier.TryCast<String>(out var cs))
                cs = identifier.Convert<String>();
            // The lookup uses the wrapped object's runtime type, so members of derived types are
            // found.
            var t = Value.GetType();
            // Properties are looked up before fields by exact, case-sensitive name, and the found
            // member's value is wrapped back into a parameter.
            var propInfo = t.GetProperty(cs);
            if (propInfo != null)
                return propInfo.GetValue(_value).ToParameter();
            var fieldInfo = t.GetField(cs);
            if (fieldInfo != null)
                return fieldInfo.GetValue(_value).ToParameter();

            // A name matching neither a property nor a field yields NULL rather than an exception.
            return NULL.Instance;
        }
    }
}
