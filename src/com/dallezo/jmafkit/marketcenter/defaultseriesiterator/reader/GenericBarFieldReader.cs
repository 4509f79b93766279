/*
 * Reads one field of the bar at the reader's position plus a history offset, as an object, an int
 * or a double. Each read filters the field, where null means no value, then maps it, checks the
 * offset position against the supplier's range and may request more data. It then takes the bar's
 * stored value through a Filter hook and falls back to a ReadAdditional hook when that yields
 * nothing usable. Outside tick aggregation, special fields are read through their children.
 */
using System;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator.reader
{
    public abstract class GenericBarFieldReader : DefaultBarFieldReader
    {
        public override object ReadField(TimeSeriesField field, int historyOffset)
        {
            // A filter that returns null hides the field, and the read returns null without
            // touching the supplier.
            field = FilterDefaultField(field);
            if (field == null)
            {
                return null;
            }
            field = CheckAndReturnMappedField(field);

            // With Pos 10, offset -2 reads bar 8 and offset 1 reads bar 11.
            int offsetPos = Pos + historyOffset;
            var supplier = Supplier;

            // An out-of-range position yields null. More data is requested only when the supplier
            // is empty, the position falls before the start and the aggregation is not tick.
            if (offsetPos < 0 || offsetPos >= supplier.ElementCount)
            {
                //// request more data
                if (supplier.Empty && offsetPos < 0 && !Equals(supplier.Aggregation, Aggregation.TICK))
                {
                    RequestMoreDataFor(field, null);
                }

                return null;
            }

            var bar = (GenericBarData)supplier.GetSeriesElementAt(offsetPos);

            //// request more data if bar data doesn't contain a value for the field requested
            if (ShouldRequestFor(field, bar))
            {
                RequestMoreDataFor(field, bar);
            }

            // Outside tick aggregation, a special field becomes a ShortBarData built from its four
            // children, read in turn as Open, High, Low and Close at the same offset, each through
            // the full double read.
            if (field.IsSpecialField && !Equals(supplier.Aggregation, Aggregation.TICK))
            {
                var short_bar_data = new ShortBarData();
                var childs = ((SpecialTimeSeriesField)field).Children;

                short_bar_data.Open = this.ReadDoubleField(childs[0], historyOffset);
                short_bar_data.High = this.ReadDoubleField(childs[1], historyOffset);
                short_bar_data.Low = this.ReadDoubleField(childs[2], historyOffset);
                short_bar_data.Close = this.ReadDoubleField(childs[3], historyOffset);

                // The midpoint is the mean of high and low: high 10.5 and low 9.5 give 10.0.
                short_bar_data.MidPoint = (short_bar_data.High + short_bar_data.Low) / 2.0;
                return short_bar_data;
            }

            object value = FilterReadField(bar, offsetPos, field);

            if (value != null)
            {
                return value;
            }

            // Reached only when the filtered value is null.
            return ReadAdditionalFieldFor(bar, offsetPos, field);
        }

        public override int ReadIntField(TimeSeriesField field, int historyOffset)
        {
            field = FilterDefaultField(field);
            if (field == null)
            {
                return Price.undefinedInt;
            }
            field = CheckAndReturnMappedField(field);

            int offsetPos = Pos + historyOffset;
            var supplier = Supplier;

            if (offsetPos < 0 || offsetPos >= supplier.ElementCount)
            {
                //// request more data
                if (supplier.Empty && offsetPos < 0 && !Equals(supplier.Aggregation, Aggregation.TICK))
                {
                    RequestMoreDataFor(field, null);
                }

                return Price.undefinedInt;
            }

            var bar = (GenericBarData)supplier.GetSeriesElementAt(offsetPos);

            //// request more data if bar data doesn't contain a value for the field requested
            if (ShouldRequestFor(field, bar))
            {
                RequestMoreDataFor(field, bar);
            }

            if (field.IsSpecialField && !Equals(supplier.Aggregation, Aggregation.TICK))
            {
                // A special field's int value is taken from its fourth child, the one the object
                // read uses as Close.
                field = ((SpecialTimeSeriesField)field).GetChildFieldAt(3);
            }

            if (bar != null)
            {
                object value = FilterReadIntField(bar, offsetPos, field);

                if (value != null)
                {
                    var valueType = value.GetType();
                    // Only a boxed int is accepted; any other value type falls through to
                    // the additional read.
                    if (valueType == typeof(int))
                    {
                        // Undefined prices are normalised to Price.undefinedInt.
                        return Price.IsDefined((int)value) ? (int)value : Price.undefinedInt;
                    }
                }

                return ReadAdditionalIntFieldFor(bar, offsetPos, field);
            }

            return Price.undefinedInt;
        }

        public override double ReadDoubleField(TimeSeriesField field, int historyOffset)
        {
            field = FilterDefaultField(field);
            if (field == null)
            {
                return Price.undefined;
            }
            field = CheckAndReturnMappedField(field);
            int offsetPos = Pos + historyOffset;
            var supplier = Supplier;

            if (offsetPos < 0 || offsetPos >= supplier.ElementCount)
            {
                //// request more data
                if (supplier.Empty && offsetPos < 0)
                {
                    // Unlike in the object and int reads, this request is made under tick
                    // aggregation too.
                    RequestMoreDataFor(field, null);
                }

                return Price.undefined;
            }

            //// return Price.undefined if the value at the requested position is undefined rather than exception.
            System.Type fieldClass = field.FieldClass;

            if (fieldClass == typeof(int) || fieldClass == typeof(Nullable<int>))
            {
                int fieldIntValue = ReadIntField(field, historyOffset);

                return fieldIntValue == Price.undefinedInt ? Price.undefined : Price.ToDouble(fieldIntValue);
            }

            // Pos + historyOffset equals offsetPos, which has already been checked to be in range.
            var bar = (GenericBarData)supplier.GetSeriesElementAt(Pos + historyOffset);

            //// request more data if bar data doesn't contain a value for the field requested
            if (ShouldRequestFor(field, bar))
            {
                RequestMoreDataFor(field, bar);
            }

            if (field.IsSpecialField && !Equals(supplier.Aggregation, Aggregation.TICK))
            {
                field = ((SpecialTimeSeriesField)field).GetChildFieldAt(3);
            }

            if (bar != null)
            {
                var value = FilterReadDoubleField(bar, offsetPos, field);

                // Boxed double, int and long values are all widened to double; other types fall
                // through.
                if (value != null && (value is double || value is int || value is long))
                {
                    return value is double ? (double)value
                                : value is int ? (int)value
                                : value is long ? (long)value
                                : Price.undefined;
                }

                // A field can still be special here only under tick aggregation, where no child
                // was substituted. Its stored value is then read through ReadField as a
                // ShortBarData, and its Close is returned.
                if (field.IsSpecialField)
                {
                    var short_bar_data = (ShortBarData)ReadField(field, historyOffset);
                    if (short_bar_data != null)
                    {
                        return short_bar_data.Close;
                    }
                }

                // Last fallback, reached when no numeric value was found.
                return ReadAdditionalDoubleFieldFor(bar, offsetPos, field);
            }

            return Price.undefined;
        }

        protected internal virtual object FilterReadField(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return bar.GetValueFor(field);
        }

        protected internal virtual object FilterReadIntField(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return bar.GetValueFor(field);
        }

        protected internal virtual object FilterReadDoubleField(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return bar.GetValueFor(field);
        }

        protected internal virtual object ReadAdditionalFieldFor(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return null;
        }

        protected internal virtual int ReadAdditionalIntFieldFor(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return Price.undefinedInt;
        }

        protected internal virtual double ReadAdditionalDoubleFieldFor(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return Price.undefined;
        }
    }
}
