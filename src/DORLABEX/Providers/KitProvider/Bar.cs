/*
 * Holds one time-series bar: a timestamp plus values keyed by TimeSeriesField, built from a raw
 * map of IDAPI fields. The constructor translates each key through IDAPITimeSeries.ourFromFields,
 * drops keys with no translation and passes each value through convertValue. The typed readers
 * return a marker such as NaN, MinValue or the undefined value instead of throwing when a field is
 * absent or has another type. ReadField and ReadDoubleField also fall back to the field that a
 * legacy PMTS field maps to.
 */
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DORLABEX.Providers.KitProvider {
    internal class Bar {
        
        /// <summary>
        /// Resolved once, when the type is first used, by its Windows zone id; used only to shift
        /// the NAV time field from Eastern time to UTC.
        /// </summary>
        private static TimeZoneInfo ourETTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

        private DateTime myTime = DateTime.MinValue;
        private Dictionary<TimeSeriesField, object> myValues = new Dictionary<TimeSeriesField, object>();
        
        private Bar() { }

        public Bar(Dictionary<IIDAPIField, object> vmap) {
            if (vmap.ContainsKey(IDAPIHistoryFields.BarTime)) {
                myTime = (DateTime)vmap[IDAPIHistoryFields.BarTime];
            }

            foreach (IIDAPIField key in vmap.Keys) {
                if (IDAPITimeSeries.ourFromFields.ContainsKey(key)) {
                    myValues[IDAPITimeSeries.ourFromFields[key]] = convertValue(IDAPITimeSeries.ourFromFields[key],
                                                                                vmap[key]);
                }
            }
        }

        /// <summary>
        /// Copies the entries into a new dictionary, so adding fields to the copy leaves this bar
        /// alone, but both bars share the value objects themselves.
        /// </summary>
        public Bar CloneWithTime(DateTime time) {            
            Bar r = new Bar();

            foreach (TimeSeriesField key in myValues.Keys) {
                r.myValues[key] = myValues[key];
            }
            r.myTime = time;

            return r;
        }

        /// <summary>
        /// Fills only the fields this bar lacks; where both bars have a value, this bar's value
        /// wins.
        /// </summary>
        public void Merge(Bar other) {
            foreach (TimeSeriesField f in other.Values.Keys) {
                if (!myValues.ContainsKey(f)) {
                    myValues[f] = other.Values[f];
                }
            }
            
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made through it alter the bar.
        /// </summary>
        internal Dictionary<TimeSeriesField, object> Values {
            get {
                return myValues;
            }
        }

        public DateTime DateTime {
            get {
                return myTime;
            }
        }
        

        public object ReadField(TimeSeriesField field) {
            if (myValues.ContainsKey(field)) {
                return myValues[field];
            }
            if (IDAPITimeSeries.IsLegacyPMTSField(field) && myValues.ContainsKey(IDAPITimeSeries.GetPMTSFieldForLegacyPMTSField(field))) {
                return myValues[IDAPITimeSeries.GetPMTSFieldForLegacyPMTSField(field)];
            }
            
            return Value.GetUndefinedFor(field.FieldType);
        }

        /// <summary>
        /// Gives NaN both for a field not typed double and for a missing one, so callers can't tell
        /// these cases apart.
        /// </summary>
        public double ReadDoubleField(TimeSeriesField field)
        {
            if (field.FieldType != typeof(double))
            {
                return double.NaN;
            }
            if (myValues.ContainsKey(field))
            {
                return (double)myValues[field];
            }
            if (IDAPITimeSeries.IsLegacyPMTSField(field) && myValues.ContainsKey(IDAPITimeSeries.GetPMTSFieldForLegacyPMTSField(field)))
            {
                return (double)myValues[IDAPITimeSeries.GetPMTSFieldForLegacyPMTSField(field)];
            }

            return double.NaN;
        }

        /// <summary>
        /// Unlike the double reader, this has no legacy PMTS fallback; int.MinValue marks either a
        /// wrong type or a missing value.
        /// </summary>
        public int ReadIntField(TimeSeriesField field)
        {
            if (field.FieldType != typeof(int))
            {
                return int.MinValue;
            }
            if (myValues.ContainsKey(field))
            {
                return (int)myValues[field];
            }
            return int.MinValue;
        }

        public long ReadLongField(TimeSeriesField field)
        {
            if (field.FieldType != typeof(long))
            {
                return long.MinValue;
            }
            if (myValues.ContainsKey(field))
            {
                return (long)myValues[field];
            }
            return long.MinValue;
        }

        /// <summary>
        /// Strings for int fields go through int.Parse, which throws on text that isn't an integer.
        /// </summary>
        public object convertValue(TimeSeriesField field, object val) {
            if (field.FieldType == typeof (int) && val is string) {
                return int.Parse((string) val);
            }
            if (field == IDAPITimeSeries.NAVFields[1]) {
                // convert from ET to UTC
                DateTime dt = (DateTime) val;
                if (dt == DateTime.MinValue) {
                    return DateTime.MinValue;
                }
                // Example: 09:30 Eastern in winter (UTC-5) gives 14:30, with the ticks holding the
                // UTC instant and the kind set to Local; MinValue is returned unchanged above so
                // it still means no value.
                return new DateTime(TimeZoneInfo.ConvertTimeToUtc(dt, ourETTimeZone).Ticks, DateTimeKind.Local);
            }
            return val;
        }

        public override string ToString() {
            return myTime.ToString() + ": " + string.Join(", ", myValues.Select(x => x.Key.ToString() + (x.Value == null ? "<null>" : x.Value.ToString())));
        }
    }
}
