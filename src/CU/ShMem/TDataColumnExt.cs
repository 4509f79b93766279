/*
 * Extension methods that test whether a column is keyed by DateTime with a given value type, cast
 * it to that typed interface, and write boxed values into it. The Is methods use type tests and
 * the As methods use "as" casts. IsDateTimeValueType maps a runtime Type to the matching Is test.
 * TryReplace picks the typed column through a chain of type tests and hands the boxed value to a
 * generic helper that unboxes it. TryMerge either removes the key or calls TryReplace. No state is
 * kept between calls; string values become FlatHandles taken from the string cache.
 */
using CU.Core;
using System;

namespace CU.ShMem {
    /// <summary>
    /// Type tests and casts for columns keyed by DateTime; each "As" method returns null when the
    /// column has a different value type.
    /// </summary>
    public static class TDataColumnExt {
        /// <summary>
        /// TryMerge needs this test to pass before it removes or replaces anything, so a column
        /// that matches only one of the IDataColumnTT interfaces below is never written through
        /// TryMerge.
        /// </summary>
        public static bool IsDateTime(this IDataColumn col) => col is IDataColumnT<DateTime, DateTime, DateTime>;
        public static IDataColumnT<DateTime, DateTime, DateTime> AsDateTime(this IDataColumn col) => col as IDataColumnT<DateTime, DateTime, DateTime>;
        /// <summary>
        /// Unlike the other value types, the three value type arguments differ here, so this only
        /// matches columns whose stored value type is FlatHandle.
        /// </summary>
        public static bool IsDateTimeString(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, FlatHandle, TStringView, string>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, FlatHandle, TStringView, string> AsDateTimeString(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, FlatHandle, TStringView, string>;
        public static bool IsDateTimeBool(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, bool, bool, bool>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, bool, bool, bool> AsDateTimeBool(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, bool, bool, bool>;
        public static bool IsDateTimeByte(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, Byte, Byte, Byte>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, byte, byte, byte> AsDateTimeByte(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, Byte, Byte, Byte>;

        public static Boolean IsDateTimeShort(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, Int16, Int16, Int16>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, Int16, Int16, Int16> AsDateTimeShort(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, Int16, Int16, Int16>;
        public static bool IsDateTimeInt(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, Int32, Int32, Int32>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, int, int, int> AsDateTimeInt(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, Int32, Int32, Int32>;
        public static bool IsDateTimeLong(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, Int64, Int64, Int64>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, long, long, long> AsDateTimeLong(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, Int64, Int64, Int64>;
        public static bool IsDateTimeDate(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, Date, Date, Date>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, Date, Date, Date> AsDateTimeDate(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, Date, Date, Date>;


        public static Boolean IsDateTimeDateTime(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, DateTime, DateTime, DateTime>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, DateTime, DateTime, DateTime> AsDateTimeDateTime(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, DateTime, DateTime, DateTime>;
        public static Boolean IsDateTimeDouble(this IDataColumn col) => col is IDataColumnTT<DateTime, DateTime, DateTime, double, double, double>;
        public static IDataColumnTT<DateTime, DateTime, DateTime, double, double, double> AsDateTimeDouble(this IDataColumn col) => col as IDataColumnTT<DateTime, DateTime, DateTime, double, double, double>;


        /// <summary>
        /// Only the listed value types are recognised; any other type gives false. String maps to
        /// the FlatHandle-backed string column.
        /// </summary>
        public static Boolean IsDateTimeValueType(this IDataColumn col, Type valueType) {
            // Each check is an exact Type equality, so the order does not change the result; for
            // example typeof(float) or typeof(decimal) matches nothing and falls through to false.
            // Date and DateTime are separate types with separate tests.
            if (valueType == typeof(double)) { return col.IsDateTimeDouble(); }
            if (valueType == typeof(DateTime)) { return col.IsDateTimeDateTime(); }
            if (valueType == typeof(Date)) { return col.IsDateTimeDate(); }
            if (valueType == typeof(int)) { return col.IsDateTimeInt(); }
            if (valueType == typeof(long)) { return col.IsDateTimeLong(); }
            if (valueType == typeof(string)) { return col.IsDateTimeString(); }
            if (valueType == typeof(bool)) { return col.IsDateTimeBool(); }
            if (valueType == typeof(Byte)) { return col.IsDateTimeByte(); }
            if (valueType == typeof(Int16)) { return col.IsDateTimeShort(); }
            return false;
        }
        /// <summary>
        /// A null value has no type, so it never matches.
        /// </summary>
        public static Boolean IsDateTimeObjValueType(this IDataColumn col, Object objValue) {
            if (objValue == null) return false;
            // GetType gives the runtime type of the boxed value, so a boxed int is checked against
            // the int column and never the long one.
            return col.IsDateTimeValueType(objValue.GetType());
        }

        /// <summary>
        /// A null column gives false without calling Replace; otherwise the result is whatever
        /// Replace reports.
        /// </summary>
        private static bool tryReplaceTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>(IDataColumnTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> col, TKey key, TValue value) where TKey : unmanaged where TKeyView : unmanaged where TValue : unmanaged where TValueView : unmanaged {
            return col != null && col.Replace(key, value);
        }

        /// <summary>
        /// Fails, without an exception, if the boxed value is not exactly TValue; e.g. a boxed int
        /// is not accepted by a long column.
        /// </summary>
        private static bool tryReplaceObjTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue>(IDataColumnTT<TKey, TKeyView, TXKey, TValue, TValueView, TXValue> col, TKey key, Object objValue)  where TKey : unmanaged where TKeyView : unmanaged where TValue : unmanaged where TValueView : unmanaged {
            // A null objValue fails the pattern test, so it gives false here rather than clearing
            // the entry; only TryMerge turns null into a removal.
            if (col != null && objValue is TValue tValue) {
                return col.Replace(key, tValue);
            }
            return false;
        }

        /// <summary>
        /// Only a managed string or a FlatHandle is accepted; any other object, including null,
        /// gives false.
        /// </summary>
        private static bool tryReplaceDateTimeStringObj(IDataColumnTT<DateTime, DateTime, DateTime, FlatHandle, TStringView, string> col, DateTime key, Object objString) {
            if (col != null) {
                if (objString is string str) {
                    // A managed string is interned through the string cache to get a FlatHandle
                    // before storing; a FlatHandle is stored as given.
                    FlatHandle strFH = TStringCache.Instance.ReuseOrAlloc(str, false);
                    return tryReplaceTT(col, key, strFH);
                } else if (objString is FlatHandle) {
                    FlatHandle strFH = (FlatHandle)objString;
                    return tryReplaceTT(col, key, strFH);
                }
            }
            return false;
        }
        /// <summary>
        /// The first interface that matches decides the path, and each branch expects a value of
        /// exactly that type. For example, on a DateTime-to-double column, a boxed 1.5 is stored,
        /// while a boxed 1 (int) returns false. A null column fails every test and returns false.
        /// </summary>
        public static bool TryReplace(this IDataColumn col, DateTime key, Object/*?*/ objValue) {
            if (col is IDataColumnTT<DateTime, DateTime, DateTime, double, double, double> theFloatCol) {
                return tryReplaceObjTT(theFloatCol, key, objValue);
            } else if (col is IDataColumnTT<DateTime, DateTime, DateTime, DateTime, DateTime, DateTime> theDateTimeCol) {
                return tryReplaceObjTT(theDateTimeCol, key, objValue);
            } else if (col is IDataColumnTT<DateTime, DateTime, DateTime, Date,  Date, Date> theDateCol) {
                return tryReplaceObjTT(theDateCol, key, objValue);
            } else if (col is IDataColumnTT<DateTime, DateTime, DateTime, Int32, Int32, Int32> theIntCol) {
                return tryReplaceObjTT(theIntCol, key, objValue);
            } else if (col is IDataColumnTT<DateTime, DateTime, DateTime, Int64, Int64, Int64> theLongCol) {
                return tryReplaceObjTT(theLongCol, key, objValue);
            } else if (col is IDataColumnTT<DateTime, DateTime, DateTime, FlatHandle, TStringView, string> theStringCol) {
                // Strings take their own helper because the column stores FlatHandles, so a
                // managed string has to be converted before Replace can be called.
                return tryReplaceDateTimeStringObj(theStringCol, key, objValue);
            } else if (col is IDataColumnTT<DateTime, DateTime, DateTime, bool, bool, bool> theBoolCol) {
                return tryReplaceObjTT(theBoolCol, key, objValue);
            } else if (col is IDataColumnTT<DateTime, DateTime, DateTime, byte, byte, byte> theByteCol) {
                return tryReplaceObjTT(theByteCol, key, objValue);
            } else if (col is IDataColumnTT<DateTime, DateTime, DateTime, Int16, Int16, Int16> theShortCol) {
                return tryReplaceObjTT(theShortCol, key, objValue);
            }
            // Reached when the column has no DateTime key, or when its value type is not one of
            // the nine listed above.
            return false;
        }

        /// <summary>
        /// A null value removes the key; anything else is a replace, which can fail when the value
        /// type does not match.
        /// </summary>
        public static Boolean TryMerge(this IDataColumn col, DateTime key, Object/*?*/ objValue) {
            // AsDateTime is an extension method that performs an "as" cast, so a null col yields
            // null here and the method returns false without throwing.
            if (col.AsDateTime() is IDataColumnT<DateTime, DateTime, DateTime> dtCol) {
                if (objValue == null) {
                    // The removal goes through the IDataColumnT interface, and its result is
                    // returned as it is, so removing a key that is not there gives whatever Remove
                    // reports.
                    return dtCol.AsDateTime().Remove(key);
                }
                // The original col is passed on, not dtCol, and TryReplace tests it again against
                // each IDataColumnTT interface. A column that matches IDataColumnT but none of
                // those interfaces therefore returns false here.
                return col.TryReplace(key, objValue);
            }
            return false;
        }
    }
}
