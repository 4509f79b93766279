using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.Values
{
    /// <summary>
    /// The value of an expression node (the JaltaZa engine's twin of UI.Common.Data.ExpValue).
    /// Pairs a value with its expression type; the single-argument constructor infers the type from
    /// the runtime value.
    /// </summary>
    public class ExpValue : IExpValue
    {
        private static ExpValue myEmptyValue;
        private static ExpValue myNotCalculatedValue;

        public ExpValue(object value)
        {
            this.ObjectValue = value;
            if (value is Double)
                this.Type = ExpressionValueType.Double;
            else if (value is Int32 || value is Int64 || value is Int16)
                this.Type = ExpressionValueType.LongInteger;
            else if (value is String)
                this.Type = ExpressionValueType.String;
            else if (value is Boolean)
                this.Type = ExpressionValueType.Bool;
            else if (value is IEnumerable<object>)
            {
                this.Type = ExpressionValueType.Array;
                
            }
            else if (value is ExpValue)
            {
                var tempValue = value as ExpValue;

                this.ObjectValue = tempValue.ObjectValue;
                this.Type = tempValue.Type;
            }
            else
                this.Type = ExpressionValueType.Error;
        }

        public ExpValue(object value, ExpressionValueType desiredType)
        {
            this.ObjectValue = value;
            this.Type = desiredType;
        }

        public static ExpValue EmptyValue
        {
            // Shared lazily created instances. Callers compare through IsEmpty and
            // IsNotCalculated, which test type and a null value.
            get { return myEmptyValue ?? (myEmptyValue = new ExpValue(null, ExpressionValueType.None)); }
        }

        public static ExpValue NotCalculatedValue
        {
            get { return myNotCalculatedValue ?? (myNotCalculatedValue = new ExpValue(null, ExpressionValueType.NotCalculated)); }
        }

        public static bool IsEmpty(IExpValue expValue)
        {
            return expValue.Type == ExpressionValueType.None && expValue.ObjectValue == null;
        }
        
    public static bool IsNotCalculated(IExpValue expValue)
    {
      return expValue.Type == ExpressionValueType.NotCalculated && expValue.ObjectValue == null;
        }

        public static ExpValue CreateError(string errorMessage)
        {
            return new ExpValue(errorMessage, ExpressionValueType.Error);
        }

        public virtual ExpressionValueType Type { get; set; }
        
        public virtual object ObjectValue { get; set; }
        
        private bool mySpecialFormatError;

        public bool SpecialFormatError
        {
            get { return mySpecialFormatError; }
            set { mySpecialFormatError = value; }
        }

        public long AsLong
        {
            get
            {
                return Convert.ToInt64(this.ObjectValue);
            }
        }

        public double AsDouble
        {
            get
            {
                return Convert.ToDouble(this.ObjectValue, CultureInfo.InvariantCulture);
            }
        }

        public string AsString
        {
            get
            {
                return Convert.ToString(this.ObjectValue);
            }
        }

        public bool AsBool
        {
            get
            {
                return Convert.ToBoolean(this.ObjectValue);
            }
        }

        public DateTime AsDateTime
        {
            get
            {
                return Convert.ToDateTime(this.ObjectValue, CultureInfo.InvariantCulture);
            }
        }

        public IExpValue[] AsArray
        {
            get
            {
                IExpValue[] result = null;

                // Null for anything not enumerable as objects, so callers must check before use.
                if (this.ObjectValue is IEnumerable<object>)
                {
                    var tempResult = (this.ObjectValue as IEnumerable<object>)
                        .Select(v => { return new ExpValue(v); })
                        .ToArray();
                    result = tempResult;
                }

                return result;
            }
        }

        public bool IsLong
        {
            get
            {
                // A Double counts as long even when it has a fractional part; AsLong then rounds
                // it.
                if (Type == ExpressionValueType.Double || Type == ExpressionValueType.LongInteger)
                    return true;

                long result;
                // Other types qualify when their text parses as an integer, so the string "42" is
                // long.
                return Int64.TryParse(this.AsString, out result);
            }
        }

        public bool IsDouble
        {
            get
            {
                if (Type == ExpressionValueType.Double || Type == ExpressionValueType.LongInteger)
                    return true;

                double result;
                // Parses with invariant culture, so "1.5" is accepted and "1,5" is not.
                return Double.TryParse(this.AsString, NumberStyles.Float, CultureInfo.InvariantCulture, out result);

            }
        }

        public bool IsString
        {
            get { return Type == ExpressionValueType.String; }
        }

        public bool IsBool
        {
            get
            {
                if (Type == ExpressionValueType.Bool)
                    return true;

                bool result;
                return Boolean.TryParse(this.AsString, out result);
            }
        }

        public bool IsError
        {
            get { return Type == ExpressionValueType.Error; }
        }

        public bool IsArray
        {
            get { return Type == ExpressionValueType.Array; }
        }

        public override string ToString()
        {
            switch (this.Type)
            {
                case ExpressionValueType.None:
                    return this.ObjectValue == null ? string.Empty : this.ObjectValue.ToString();
                case ExpressionValueType.LongInteger:
                    return this.AsLong.ToString();
                case ExpressionValueType.Double:
                    return this.AsDouble.ToString();
                case ExpressionValueType.String:
                    return this.AsString;
                case ExpressionValueType.Bool:
                    return this.AsBool.ToString();
                case ExpressionValueType.Array:
                    return string.Format("({0})", string.Join(",", this.AsArray.Select(v => v.ToString())));
                case ExpressionValueType.DateTime:
                    return this.AsDateTime.ToString();
                case ExpressionValueType.DynamicDate:
                case ExpressionValueType.Currency:
                    return this.AsString;
                case ExpressionValueType.Error:
                    string result = this.AsString;
                    // SpecialFormatError shows the message without the "Error: " prefix.
                    if (this.SpecialFormatError)
                        return result;
                    return string.Format("Error: {0}", result);
                default:
                    return string.Empty;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (obj is ExpValue)
            {
                var otherValue = obj as ExpValue;

                // Comparison uses this value's type and converts the other value to it, so
                // equality may differ with argument order.
                switch (this.Type)
                {
                    case ExpressionValueType.None:
                        return otherValue.Type == ExpressionValueType.None;
                    case ExpressionValueType.LongInteger:
                        try { return AsLong.Equals(otherValue.AsLong); }
                        catch (FormatException) { return false; }
                    case ExpressionValueType.Double:
                        try { return AsDouble.Equals(otherValue.AsDouble); }
                        catch (FormatException) { return false; }
                    case ExpressionValueType.String:
                        return AsString.Equals(otherValue.AsString);
                    case ExpressionValueType.Bool:
                        try { return AsBool.Equals(otherValue.AsBool); }
                        catch (FormatException) { return false; }
                    case ExpressionValueType.Array:
                        var thisArray = this.AsArray;
                        var otherArray = otherValue.AsArray;

                        // A non-array other value makes AsArray null and the values unequal.
                        if (otherArray == null) return false;
                        if (thisArray.Length != otherArray.Length) return false;

                        for (int i = 0; i < thisArray.Length; i++)
                        {
                            var thisVal = thisArray[i];
                            var otherVal = otherArray[i];

                            if (thisVal == null && otherVal != null) return false;
                            else if (thisVal != null && !thisVal.Equals(otherVal)) return false;
                        }
                        return (true);
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hash comes from the text form, so values equal under Equals across types can still
            // hash differently.
            return ToString().GetHashCode();
        }

        public string AsError
        {
            get { return ToString(); }
        }
    }
}
