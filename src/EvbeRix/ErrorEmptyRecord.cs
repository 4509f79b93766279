/*
 * Stands in for a record whose data could not be had: it starts in error status with the given
 * description and answers every field read with an undefined value. Its format definition and UTC
 * offset are fixed, so the listener add and remove methods do nothing and no listener is ever
 * notified.
 */
using System;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf;
using com.dallezo.jmaf.util;
using DalleZo.Avalanche;
using LiveFormatDef = com.dallezo.jmaf.LiveFormatDef;
using StatusSource = com.dallezo.jmaf.StatusSource;
using TimeZoneOffset = com.dallezo.jmaf.TimeZoneOffset;
using FormatDefinition = com.dallezo.jmaf.util.FormatDefinition;
using Price = com.dallezo.jmaf.util.Price;

namespace EvbeRix
{
    class ErrorEmptyRecord : EmptyActiveRecord, LiveFormatDef, StatusSource, TimeZoneOffset
    {
        public ErrorEmptyRecord(String errorDescription)
        {
            SetStatus(StatusListener_Fields.ERROR, errorDescription);
        }

        /// <summary>
        /// Price fields get double.NaN and every other type gets Value.GetUndefinedFor for that
        /// type, so callers see "no data" rather than a zero value.
        /// </summary>
        public override Object ReadField(ActiveField field)
        {
            if (field.Type == typeof(Price))
                return double.NaN;
            else
                return Value.GetUndefinedFor(field.Type);
        }

        public FormatDefinition FormatDefinition
        {
            get
            {
                // A new definition is built on each read, with a maximum precision of 2, a
                // fraction base of 1 and a future scaling factor of 1.
                return new FormatDefinition(2 /* max precision */, 1 /* fraction base */, 1 /* scaling factor to apply if exchange type is EXCH_TYPE_FUTURE */);
            }
        }

        /// <summary>
        /// The format never changes, so listeners are not stored.
        /// </summary>
        public void AddFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
        {
        }

        public void RemoveFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
        {
        }

        public int OffsetFromUTCInMinutes
        {
            get
            {
                // Zero minutes means times from this record are treated as UTC.
                return 0;
            }
        }

        public void AddTimeZoneOffsetListener(TimeZoneOffsetListener listener)
        {
        }

        /// <summary>
        /// Like the other listener methods, this is a no-op, since the offset never changes.
        /// </summary>
        public void RemoveTimeZoneOffsetListener(TimeZoneOffsetListener listener)
        {
        }
    }
}
