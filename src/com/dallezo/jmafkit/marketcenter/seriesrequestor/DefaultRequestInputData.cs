/*
 * Holds the fixed parameters of a series request: client data, symbol, aggregation, intraday
 * value, request size, forward flag, tick fields, time reference field and an optional time range.
 * Subclasses supply StartTime and EndTime, which preparators read through their extract methods. A
 * request names either one tick field or a set of them, and the set constructor leaves the single
 * field null. DateTime.MinValue marks a range bound as undefined, which the HasRange methods test.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    public abstract class DefaultRequestInputData : IRequestInputData
    {
        private readonly int myClientData;
        private readonly string mySymbolName;
        private readonly Aggregation myAggregation;

        private readonly int myIntraday;
        private readonly int myRequestSize;
        private readonly bool myIsForward;
        private readonly TimeSeriesField myTickField;
        /// <summary>
        /// Always created, so TickFields is empty rather than null when a single field is used.
        /// </summary>
        private readonly HashSet<TimeSeriesField> myTickFields = new HashSet<TimeSeriesField>();
        private readonly TimeSeriesField myTimeReferenceField;
        private readonly System.DateTime myStartRange;
        private readonly System.DateTime myEndRange;

        public abstract System.DateTime StartTime
        {
            get;
        }

        public abstract System.DateTime EndTime
        {
            get;
        }

        protected internal DefaultRequestInputData(int clientData, string symbol, Aggregation agg, int intraday,
          int requestSize, bool isForward, TimeSeriesField tickField, TimeSeriesField timeRefField,
          System.DateTime startRange, System.DateTime endRange)
        {
            myClientData = clientData;
            mySymbolName = symbol;
            myAggregation = agg;
            myIntraday = intraday;
            myRequestSize = requestSize;
            myIsForward = isForward;
            myTickField = tickField;
            myTimeReferenceField = timeRefField;
            myStartRange = startRange;
            myEndRange = endRange;
        }

        protected internal DefaultRequestInputData(int clientData, string symbol, Aggregation agg, int intraday,
          int requestSize, bool isForward, HashSet<TimeSeriesField> tickFields, TimeSeriesField timeRefField,
          System.DateTime startRange, System.DateTime endRange) :
          this(clientData, symbol, agg, intraday,
          requestSize, isForward, (TimeSeriesField)null, timeRefField, startRange, endRange)
        {

            // tickFields must not be null, because HashSet.UnionWith throws on null.
            myTickFields.UnionWith(tickFields);
        }

        /// <summary>
        /// Copies every field of another instance, putting the same tick fields into a new set;
        /// StartTime and EndTime come from the new subclass.
        /// </summary>
        protected internal DefaultRequestInputData(DefaultRequestInputData other) :
          this(other.myClientData, other.mySymbolName, other.myAggregation, other.myIntraday,
          other.myRequestSize, other.myIsForward, other.myTickField, other.myTimeReferenceField, other.myStartRange, other.myEndRange)
        {
            myTickFields.UnionWith(other.myTickFields);
        }

        public int ClientData
        {
            get { return myClientData; }
        }

        public string SymbolName
        {
            get { return mySymbolName; }
        }

        public virtual Aggregation Aggregation
        {
            get { return myAggregation; }
        }

        public virtual int Intraday
        {
            get { return myIntraday; }
        }

        public virtual int RequestSize
        {
            get { return myRequestSize; }
        }

        public virtual bool ForwardRequest
        {
            get { return myIsForward; }
        }

        public TimeSeriesField TickField
        {
            get { return myTickField; }
        }

        /// <summary>
        /// Returns the live set, so callers can change this instance's fields through it.
        /// </summary>
        public HashSet<TimeSeriesField> TickFields
        {
            get { return myTickFields; }
        }

        public TimeSeriesField TimeReferenceField
        {
            get { return myTimeReferenceField; }
        }

        public System.DateTime RangeStartTime
        {
            get { return myStartRange; }
        }

        /// <summary>
        /// A range bound equal to DateTime.MinValue counts as undefined.
        /// </summary>
        public bool HasRangeStartTimeDefined()
        {
            return myStartRange != System.DateTime.MinValue;
        }

        public System.DateTime RangeEndTime
        {
            get { return myEndRange; }
        }

        public bool HasRangeEndTimeDefined()
        {
            return myEndRange != System.DateTime.MinValue;
        }
    }
}
