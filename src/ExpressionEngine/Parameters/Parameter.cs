/*
 * Defines the common base of expression values: untyped arithmetic, indexing, conversion, numeric
 * reading, equality and text, plus a generic layer that routes untyped arithmetic to typed
 * overloads. Conversions look first at the shared ParametersFactory registry and then fall back to
 * a constructor taking the source value. For mixed operand types the generic layer tries three
 * steps in order: it casts the other operand, then converts itself to the other operand's type and
 * lets that type operate, and finally forces the other operand into its own type.
 */
using System;
using System.Reflection;
using System.Text;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Parameters
{
    public abstract partial class Parameter : IParameter
    {
        public abstract object Value { get; }

        public abstract IParameter Add(IParameter addend);

        public abstract IParameter Subtract(IParameter subtrahend);

        public abstract IParameter Multuply(IParameter factor);

        public abstract IParameter Divide(IParameter divisor);

        public abstract IParameter Multuply(long coef);

        public virtual IParameter ElementAt(IParameter identifier)
        {
            throw new NotSupportedEEException($"Type {GetType().FullName} does not support indexing.");
        }

        /// <summary>
        /// The operator argument is dropped, so types that override only the one-argument form
        /// serve both.
        /// </summary>
        public virtual IParameter ElementAt(IParameter sndOperand, IParameter @operator)
        {
            return ElementAt(sndOperand);
        }

        protected static bool IsParameterRegistered(Type type)
        {
            return ParametersFactory.Instance.IsRegistered(type);
        }

        public bool TryConvert(Type type, out IParameter value)
        {
            // When the target type is this runtime type or derives from it, the value itself is
            // returned without conversion.
            if (GetType().IsAssignableFrom(type))
            {
                value = this;
                return true;
            }
                
            // Otherwise a registered factory builds the target from this value, and unregistered
            // types yield null and false.
            if (ParametersFactory.Instance.IsRegistered(type))
            {
                value = ParametersFactory.Instance.Create(type, this);
                return true;
            }
            value = null;
            return false;
        }

        bool IParameter.TryCast<T>(out T value)
        {
            if (this is T t)
            {
                value = t;
                return true;
            }
            value = default(T);
            return false;
        }

        T IParameter.Convert<T>()
        {
            var type = typeof(T);
            // Registered types are built by the factory. Otherwise a constructor taking this value
            // is looked up by reflection, and any failure becomes InvalidConversionEEException.
            if (ParametersFactory.Instance.IsRegistered(type))
                return (T)ParametersFactory.Instance.Create(type, this);
            try
            {
                return (T)Activator.CreateInstance(type, new object[] { this });
            }
            catch (Exception ex)
            {
                throw new InvalidConversionEEException($"Unable to convert object of type '{GetType().FullName}' to type '{typeof(T).FullName}'. Reason: {ex.Message}", ex);
            }
        }

        public virtual bool TryGetDoubleValue(out double value)
        {
            value = 0;
            // A Double is read directly, and other types succeed only if they convert to Double.
            if (((IParameter)this).TryCast<Double>(out var db))
            {
                value = db.DoubleValue;
                return true;
            }
            else if(((IParameter)this).TryConvert(typeof(Double), out var param))
            {
                value = ((Double)param).DoubleValue;
                return true;
            }
            return false;
        }

        public virtual String ToStringParameter()
        {
            var val = Value;
            // A null Value gives an empty String rather than null.
            return (String)(val != null ? val.ToString() : string.Empty);
        }

        IParameter IParameter.Clone()
        {
            // MemberwiseClone copies fields shallowly, so a wrapped reference is shared with the
            // clone.
            return (IParameter)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            if (obj is IParameter t)
            {
                var val1 = this.Value;
                // Equality compares the wrapped values, with two null values counting as equal.
                if (val1 is null)
                    return t.Value is null;
                return val1.Equals(t.Value);
            }
            return false;
        }

        public override int GetHashCode()
        {
            var val = Value;
            if(val is null)
                return 0;
            return val.GetHashCode();
        }

        public override string ToString()
        {
            return $"{Value}";
        }
    }

    public abstract class Parameter<T> : Parameter, IParameter<T>
        where T : IParameter
    {
        public abstract new T Add(T addend);
        public abstract new T Subtract(T subtrahend);
        public abstract new T Multuply(T factor);
        public abstract new T Divide(T divisor);

        public override IParameter Add(IParameter addend)
        {
            // If neither the cast nor a conversion of this value applies, Convert forces the
            // operand into T and may throw InvalidConversionEEException.
            if(addend.TryCast<T>(out var outParam))
                return Add(outParam);
            // The converted copy becomes the left operand, so the other operand's type performs
            // the operation.
            if(TryConvert(addend.GetType(), out var castParam))
                return castParam.Add(addend);
            return Add(addend.Convert<T>());
        }

        public override IParameter Subtract(IParameter subtrahend)
        {
            if(subtrahend.TryCast<T>(out var outParam))
                return Subtract(outParam);
            if(TryConvert(subtrahend.GetType(), out var castParam))
                return castParam.Subtract(subtrahend);
            return Subtract(subtrahend.Convert<T>());
        }

        public override IParameter Multuply(IParameter factor)
        {
            if (factor.TryCast<T>(out var outParam))
                return Multuply(outParam);
            if (TryConvert(factor.GetType(), out var castParam))
                return castParam.Multuply(factor);
            return Multuply(factor.Convert<T>());
        }

        public override IParameter Divide(IParameter divisor)
        {
            if(divisor.TryCast<T>(out var outParam))
                return Divide(outParam);
            if(TryConvert(divisor.GetType(), out var castParam))
                return castParam.Divide(divisor);
            return (IParameter)Divide(divisor.Convert<T>());
        }
    }
}
