/*
 * Represents an undetermined value as one shared instance that absorbs arithmetic: an operation
 * with null or another UNKNOWN yields UNKNOWN. Against any other operand it tries to build a value
 * of that operand's type from UNKNOWN and lets that value carry out the operation. It falls back
 * to UNKNOWN when the type has no such constructor. Indexing and scaling also yield UNKNOWN.
 */
using System;
using System.Reflection;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    public sealed class UNKNOWN : Parameter
    {
        /// <summary>
        /// String hashes can differ between processes, so this code is fixed only within one run.
        /// </summary>
        private static readonly int HASH_CODE = "unknown".GetHashCode();
        private static readonly UNKNOWN _instance = new UNKNOWN();
        public static UNKNOWN Instance => _instance;

        public override object Value => null;

        private UNKNOWN()
        {
            
        }

        private static bool TryConvertUnknownTo(Type type, out IParameter value)
        {
            try
            {
                // Only a public constructor taking exactly UNKNOWN qualifies, and the shared
                // instance is passed in.
                var constructor = type.GetConstructor(new Type[] { typeof(UNKNOWN) });
                if (constructor != default(ConstructorInfo))
                {
                    value = (IParameter)constructor.Invoke(new object[] { Instance });
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A throwing constructor surfaces as InvalidCastEEException with the failure as
                // the inner exception.
                throw new InvalidCastEEException($"Unable to cast object of type '{Instance.GetType().FullName}' to type '{type.FullName}'. Reason: {ex.Message}", ex);
            }
            value = null;
            return false;
        }

        public override bool TryGetDoubleValue(out double value)
        {
            value = 0;
            return false;
        }

        public override IParameter Add(IParameter addend)
        {
            if (addend is null || addend is UNKNOWN)
                return Instance;
            // The converted value becomes the left operand, so its type decides how UNKNOWN
            // combines with the addend.
            if(TryConvertUnknownTo(addend.GetType(), out var param))
                return param.Add(addend);
            return Instance;
        }

        public override IParameter Subtract(IParameter subtrahend)
        {
            if (subtrahend is null || subtrahend is UNKNOWN)
                return Instance;
            if (TryConvertUnknownTo(subtrahend.GetType(), out var param))
                return param.Subtract(subtrahend);
            return Instance;
        }

        public override IParameter Multuply(IParameter factor)
        {
            if (factor is null || factor is UNKNOWN)
                return Instance;
            if (TryConvertUnknownTo(factor.GetType(), out var param))
                return param.Multuply(factor);
            return Instance;
        }

        public override IParameter Divide(IParameter divisor)
        {
            if (divisor is null || divisor is UNKNOWN)
                return Instance;
            if (TryConvertUnknownTo(divisor.GetType(), out var param))
                return param.Divide(divisor);
            return Instance;
        }

        public override IParameter Multuply(long coef)
        {
            return Instance;
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            return Instance;
        }

        public override bool Equals(object obj)
        {
            // All UNKNOWN values are equal to each other but not to NULL, despite the shared null
            // Value.
            if (obj is UNKNOWN)
                return true;
            return false;
        }

        public override int GetHashCode() => HASH_CODE;

        public override string ToString()
        {
            return "UNKNOWN";
        }
    }
}
