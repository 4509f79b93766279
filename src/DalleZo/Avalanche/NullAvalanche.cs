using System;

using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche
{
    /// <summary>
    /// Placeholder record for a symbol or expression with no real data. It reports a fixed status
    /// and answers only SYMBOL, which it returns as a SymbolName.
    /// </summary>
    internal class NullRecord : NullRefCountedStatusSource, Record
    {
        /// <summary>
        /// Built once in the constructor, so every SYMBOL read returns this same instance.
        /// </summary>
        private SymbolName mySymOrExp;

        public NullRecord(string symOrExp, StatusCode statusCode) : base(statusCode)
        {
            mySymOrExp = new SymbolName(symOrExp);
        }

        /// <summary>
        /// Any other field, including fields that GetFields does not list, gives the undefined
        /// value for the field's type and does not throw.
        /// </summary>
        public object ReadField(RecordField field)
        {
            if (field == StandardRecordFields.SYMBOL)
            {
                return mySymOrExp;
            }

            return Value.GetUndefinedFor(field.FieldType);
        }

        public RecordField[] GetFields()
        {
            return new RecordField[] { StandardRecordFields.SYMBOL};
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        /// <summary>
        /// Reports true at once, since there is nothing to load.
        /// </summary>
        public bool Initialized
        {
            get { return true; }
        }

        public bool IsSnapshot
        {
            get
            {
                return false;
            }
            // The value is dropped, so IsSnapshot still reads false after it is set to true.
            set
            {
            }
        }

        public void Refresh()
        {
        }
    }
    internal class NullTimeZoneOffset : NullRefCountedStatusSource, TimeZoneOffset
    {
        public NullTimeZoneOffset()
            : base(StatusCode.Ok)
        {
        }

        /// <summary>
        /// Gives a zero offset for every time, so local times are treated as UTC.
        /// </summary>
        public TimeSpan GetOffsetFromUTC(DateTime t)
        {
            return new TimeSpan(0);
        }
        public bool IsSnapshot
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public void Refresh()
        {
        }

        public event TimeZoneOffsetChanged TimeZoneOffsetChanged;
    }
    /// <summary>
    /// Each read returns a new standard format with the arguments 2, 1, 1, 1.
    /// </summary>
    internal class NullLiveFormatDef : NullRefCountedStatusSource, LiveFormatDef
    {
        public NullLiveFormatDef() : base(StatusCode.Ok)
        {
        }

        public FormatDefinition FormatDef
        {
            // Each read builds a fresh value, so a change made to one returned definition does not
            // show in later reads.
            get { return new FormatDefinition(PriceFormatType.Standard, 2, 1, 1, 1); }
        }

        public bool IsSnapshot
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public void Refresh()
        {
        }

        public event FormatDefChanged FormatDefChanged;
    }

    /// <summary>
    /// Moves in fixed steps of 5 minutes, whatever the aggregation.
    /// </summary>
    internal class NullTimeSeriesTimeIterator : MarshalByRefObject, TimeSeriesSuite.TimeIterator
    {
        /// <summary>
        /// Changed in place by Increment and Decrement; a copy made by MakeCopy moves on its own.
        /// </summary>
        private DateTime myDate;
        public NullTimeSeriesTimeIterator(DateTime startDate)
        {
            myDate = startDate;
        }

        #region TimeIterator Members

        public void Increment()
        {
            // For example, 09:30 becomes 09:35. Sessions and gaps are not taken into account.
            myDate += TimeSpan.FromMinutes(5);
        }

        public void Decrement()
        {
            myDate -= TimeSpan.FromMinutes(5);
        }

        public DateTime Time
        {
            get { return myDate; }
        }

        public TimeIterator MakeCopy()
        {
            return new NullTimeSeriesTimeIterator(myDate);
        }

        #endregion
    }
    /// <summary>
    /// Empty time series. It has no fields and no bars, it is always Expired, its LastTime is the
    /// current local date, and GetSessions returns null.
    /// </summary>
    internal class NullTimeSeries : NullRefCountedStatusSource, TimeSeries, Timeline
    {
        /// <summary>
        /// Used only by GetAggregation and to build simulated time iterators.
        /// </summary>
        Aggregation myAggregation;

        public NullTimeSeries(StatusCode statusCode, Aggregation agg)
            : base(statusCode)
        {
            myAggregation = agg;
        }
        #region FieldCollection Members

        public event FieldsChanged FieldsChanged;

        #endregion

        #region Timeline Members

        public bool Expired
        {
            get { return true; }
        }

        public event BarsInRangeChanged BarsInRangeChanged;

        /// <summary>
        /// Every date gets the same shared empty iterator, since there are no bars.
        /// </summary>
        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            return DalleZo.Avalanche.TimeSeriesSuite.Utilities.EmptyTimeSeriesIterator.Instance;
        }

        public TimeSeriesDataInfo GetDataInfo()
        {
            return new TimeSeriesDataInfo();
        }

        public event TimelineChanged TimelineChanged;

        /// <summary>
        /// The identity is the instance itself, so two null series never share an identity.
        /// </summary>
        public object GetIdentity()
        {
            return this;
        }

        public event TimelineIdentityChanged TimelineIdentityChanged;

        public event LastTimeChanged LastTimeChanged;

        public event FirstTimeChanged FirstTimeChanged;

        #endregion

        #region Scrollable Members

        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            // Time iteration is simulated from the aggregation, so axes can still scroll even
            // though there is no data.
            return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, myAggregation);
        }
        #endregion

        #region FieldCollection Members

        public CanonicalSession[] GetSessions()
        {
            return null;
        }

        #endregion

        #region Timeline Members


        public DateTime LastTime
        {
            // DateTime.Today is read on each access, so this value moves forward at midnight.
            get { return DateTime.Today; }
        }

        public DateTime FirstTime
        {
            // MinValue is only a filler: HasFirstTime is false, so callers should not use
            // FirstTime.
            get { return DateTime.MinValue; }
        }

        public bool HasFirstTime
        {
            get { return false; }
        }

        public Aggregation GetAggregation()
        {
            return myAggregation;
        }

        #endregion

        #region FieldCollection Members

        public TimeSeriesField[] Fields
        {
            // A new empty array is returned on each read.
            get { return new TimeSeriesField[0]; }
        }

        public TimeSeriesField DefaultField
        {
            // Last is named as the default even though Fields is empty, so looking up the default
            // field in Fields finds nothing.
            get { return StandardFields.Last; }
        }

        #endregion
    }
}
