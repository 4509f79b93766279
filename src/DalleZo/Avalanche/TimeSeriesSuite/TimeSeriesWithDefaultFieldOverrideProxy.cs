/*
 * Presents an inner series under a chosen default field, reporting it as DefaultField and exposing
 * at most one field in Fields. When the inner series holds the field as an int, iterators are
 * wrapped in FieldOverrideIterator. That iterator answers reads of the override field by reading
 * the int and long columns of the same name and returning a double. Other reads, and series
 * without an int match, go straight to the inner series.
 */
using System;
using System.Globalization;

using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    [Serializable]
    public class TimeSeriesWithDefaultFieldOverrideProxy : TimeSeriesProxy
    {
        private TimeSeriesField myField;

        private class FieldOverrideIterator 
            : MarshalByRefObject, TimeSeriesIterator
        {
            private TimeSeriesIterator myInnerIterator;
            private TimeSeriesField myField;
            /// <summary>
            /// Int- and long-typed twins of myField with the same name, used to read that column as
            /// int and as long.
            /// </summary>
            private TimeSeriesField myIntField;
            private TimeSeriesField myLongField;

            public FieldOverrideIterator (TimeSeriesIterator innerIterator , TimeSeriesField field )
            {
                myInnerIterator = innerIterator;
                myField = field;
                myIntField = new TimeSeriesField(myField.Name, typeof(int),false, "");
                myLongField = new TimeSeriesField(myField.Name, typeof(long), false, "");
            }
            
            /// <summary>
            /// Returning null gives this MarshalByRefObject an unlimited remoting lease, so it is
            /// not collected while remote callers still hold it.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }

            #region TimeSeriesIterator Members

            public bool Increment()
            {
                return myInnerIterator.Increment();
            }

            public bool Decrement()
            {
                return myInnerIterator.Decrement();
            }

            public bool IsAtHead()
            {
                return myInnerIterator.IsAtHead();
            }

            public DateTime Time
            {
                get { return myInnerIterator.Time; }
            }

            public object ReadField(TimeSeriesField field)
            {
                // Which fields get converted depends on TimeSeriesField's ==, which is reference
                // identity unless that type overloads it.
                if (field == myField)
                {
                    int result = myInnerIterator.ReadIntField(myIntField);
                    long lResult = myInnerIterator.ReadLongField(myLongField);

                    // MinValue means no value: an int of 1500 returns 1500.0; if the int is
                    // int.MinValue and the long is 3000000000, 3e9 is returned; if both are
                    // MinValue, the result is NaN.
                    if (result != int.MinValue)
                        return (double) result;

                    if (lResult != long.MinValue)
                        return (double) lResult;

                    return double.NaN;
                }
                else
                {
                    return myInnerIterator.ReadField(field);
                }
            }

            /// <summary>
            /// Integer reads pass through unconverted, even for the override field.
            /// </summary>
            public int ReadIntField(TimeSeriesField field)
            {
                return myInnerIterator.ReadIntField(field);
            }

            public long ReadLongField(TimeSeriesField field)
            {
                return myInnerIterator.ReadLongField(field);
            }
            
            /// <summary>
            /// Same conversion as ReadField, but returned as an unboxed double.
            /// </summary>
            public double ReadDoubleField(TimeSeriesField field)
            {
                if (field == myField)
                {
                    int result = myInnerIterator.ReadIntField(myIntField);

                    long lResult = myInnerIterator.ReadLongField(myLongField);

                    if (result != int.MinValue)
                        return (double)result;

                    if (lResult != long.MinValue)
                        return (double)lResult;

                    return double.NaN;
                }
                else
                {
                    return myInnerIterator.ReadDoubleField(field);
                }
            }

            #endregion
            #region TimeSeriesIterator Members


            public TimeSeriesIterator MakeCopy()
            {
                // Copies the inner iterator and rebuilds the int and long twins from the same
                // override field.
                return new FieldOverrideIterator(myInnerIterator.MakeCopy(), myField);
            }
            #endregion
        }

        public TimeSeriesWithDefaultFieldOverrideProxy
            (TimeSeries inner, TimeSeriesField field) : base(inner)
        {
            myField = field;
        }

        public override TimeSeriesField DefaultField
        {
            get { return myField; }
        }

        public override TimeSeriesField[] Fields
        {
            get
            {                
                string name = myField.Name.ToUpper(CultureInfo.InvariantCulture);

                for (int i = 0; i < this.InnerSeries.Fields.Length; i++)
                {
                   TimeSeriesField field = this.InnerSeries.Fields[i];

                   // The first inner field matching by name and forex decides: an int column
                   // appears as the override field, which the iterator converts, and any other
                   // type appears as the inner field itself; with no match the array is empty.
                   if (TimeSeriesFieldWithForex.isEqualTimeSeriesFieldByNameAndForex(field, myField))
                   {
                       if (field.FieldType == typeof(int))
                       {
                           return new TimeSeriesField[]{myField};
                       }
                       else
                       {
                           return new TimeSeriesField[]{field};
                       }
                   }
                }
                return new TimeSeriesField[0];
            }
        }

        public override TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            string name = myField.Name.ToUpper( CultureInfo.InvariantCulture );

            for (int i = 0; i < this.InnerSeries.Fields.Length; i++)
            {
                TimeSeriesField field = this.InnerSeries.Fields[i];

                // Matches by invariant upper-case name and int type, not by the forex comparison
                // used in Fields; only then are reads converted.
                if (field.Name.ToUpper( CultureInfo.InvariantCulture ) == name && field.FieldType == typeof(int))
                {
                    return new FieldOverrideIterator(this.InnerSeries.GetSmallerOrEqualIterator(d), myField);
                }
            }

            // With no int-typed match, the inner iterator is returned as is.
            return base.GetSmallerOrEqualIterator( d );
        }
    }
}
