/*
 * Turns one field of a record into display text by dispatching on the field's declared type. Types
 * are matched exactly, so subclasses fall through to the unknown case. Undefined numbers and
 * dates, null strings and false booleans all render as empty text. Price, TGreek and TCurrency go
 * through the format definition, and time values are shifted by the time zone offset into the
 * requested display zone.
 */
using System;
using CommonUtility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.RecordSuite
{
    public class RecordValueFormatter
    {
        public static string Format(
            RecordField f,
            Record r,
            TimeZoneOffset tzo,
            LiveFormatDef formatDef,
            bool showDatesForTimes,
            ETimeDisplayZone timeDisplayZone
            )
        {
            object value = r.ReadField(f);
            Type fieldType = f.FieldType;
            if (fieldType == typeof(string))
            {
                // A null string renders as empty text.
                string s = (string)value;
                if (s != null)
                {
                    return s;
                }
                return "";
            }
            else if (fieldType == typeof(SymbolName))
            {
                return ((SymbolName)value).ToString();
            }
            else if (fieldType == typeof(Price))
            {
                // formatDef is only used for these three types, and tzo only for DateTime and
                // DateOrDateTime values.
                return formatDef.FormatDef.Format((Price)value);
            }
            else if (fieldType == typeof(TVolatility))
            {
                return ((TVolatility)value).ToString();
            }
            else if (fieldType == typeof(TGreek))
            {
                return formatDef.FormatDef.Format((TGreek)value);
            }
            else if (fieldType == typeof(TCurrency))
            {
                return formatDef.FormatDef.Format((TCurrency)value);
            }
            else if (fieldType == typeof(double))
            {
                double d = (double)value;
                // Value.IsDefined filters out the marker used for undefined numbers, so such
                // values print as empty text rather than as a number.
                if (Value.IsDefined(d))
                {
                    return d.ToString();
                }
                return "";
            }
            else if (fieldType == typeof(int))
            {
                int i = (int)value;
                if (Value.IsDefined(i))
                {
                    return i.ToString();
                }
                return "";
            }
            else if (fieldType == typeof(long))
            {
                long i = (long)value;
                if (Value.IsDefined(i))
                {
                    return i.ToString();
                }
                return "";
            }
            else if (fieldType == typeof(DateTime))
            {
                DateTime dt = (DateTime)value;
                return TimeDisplay.Format(dt, tzo, timeDisplayZone, showDatesForTimes);
            }
            else if (fieldType == typeof(Date))
            {
                Date d = (Date)value;
                if (Value.IsDefined(d))
                {
                    return d.ToString();
                }
                return "";
            }
            else if (fieldType == typeof(DateOrDateTime))
            {
                DateOrDateTime dt = (DateOrDateTime)value;
                // A value with a time part is first moved into the display zone by the offset in
                // force at that instant, and only then cut to its date. The shown date can
                // therefore land on a neighbouring calendar day.
                if (dt.HasTimeComponent)
                {
                    DateOrDateTime adjusted = new DateOrDateTime(TimeDisplay.AdjustDateTime(dt.DateTime, tzo.GetOffsetFromUTC(dt.DateTime), timeDisplayZone));
                    if (!Value.IsDefined(adjusted.Date))
                    {
                        return "";
                    }
                    return adjusted.Date.ToString();
                }
                else
                {
                    if (!Value.IsDefined(dt.Date))
                    {
                        return "";
                    }
                    return dt.Date.ToString();
                }
            }
            else if (fieldType == typeof(InstrumentType))
            {
                InstrumentType instrumentType = value as InstrumentType;
                if (!instrumentType.IsDefined())
                {
                    return "";
                }
                return instrumentType.ToString();
            }
            else if (fieldType == typeof(bool))
            {
                // True renders as a plus sign, false as empty text.
                bool b = (bool)value;
                if (b)
                {
                    return "+";
                }
                return "";
            }
            else
            {
                // Unrecognised types are reported through Param.Check; if that returns, the result
                // is empty text.
                Param.Check(false, "unknown field type");
                return "";
            }
        }
    }
}
