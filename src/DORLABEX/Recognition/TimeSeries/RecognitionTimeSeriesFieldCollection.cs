/*
 * Holds the single shared list of time series fields: Bid, Ask and Trade, each with Open, High,
 * Low and Close, plus the time field. Instance is the only instance, since the constructor is
 * private. The default fields are looked up in that list lazily, on first use.
 */
using System;
using System.Linq;

namespace DORLABEX.Recognition.TimeSeries
{
    public class RecognitionTimeSeriesFieldCollection
    {
        /// <summary>
        /// Static initializers run in textual order, so Instance is built before _fields is
        /// assigned; the constructor must not read _fields.
        /// </summary>
        public static RecognitionTimeSeriesFieldCollection Instance { get; } = new RecognitionTimeSeriesFieldCollection();

        internal AskField DefaultAskField => _defaultAskField.Value;
        internal BidField DefaultBidField => _defaultBidField.Value;
        internal TradeField DefaultTradeField => _defaultTradeField.Value;

        public RecognitionTimeSeriesField DefaultField => _defaultField.Value;

        /// <summary>
        /// Returns the shared array itself, so every caller sees the same field instances.
        /// </summary>
        public RecognitionTimeSeriesField[] Fields => _fields;

        public TimeField Time => _fields.OfType<TimeField>().LastOrDefault();

        RecognitionTimeSeriesFieldCollection()
        {

        }

        static readonly RecognitionTimeSeriesField[] _fields = new RecognitionTimeSeriesField[]
        {
            new BidField(typeof(double), FieldType.Open, false),
            new BidField(typeof(double), FieldType.High, false),
            new BidField(typeof(double), FieldType.Low,false),
            new BidField(typeof(double), FieldType.Close,false),

            new AskField(typeof(double), FieldType.Open, false),
            new AskField(typeof(double), FieldType.High, false),
            new AskField(typeof(double), FieldType.Low,false),
            new AskField(typeof(double), FieldType.Close,false),

            new TradeField(typeof(double), FieldType.Open, false),
            new TradeField(typeof(double), FieldType.High, false),
            new TradeField(typeof(double), FieldType.Low,false),
            new TradeField(typeof(double), FieldType.Close, false),

            new TimeField()
        };

        static readonly Lazy<AskField> _defaultAskField = new Lazy<AskField>(() => _fields.SingleOrDefault(it => it.Type == Context.Entities.RecognitionType.Ask && it.VallariaFieldType == FieldType.Open) as AskField);
        static readonly Lazy<BidField> _defaultBidField = new Lazy<BidField>(() => _fields.SingleOrDefault(it => it.Type == Context.Entities.RecognitionType.Bid && it.VallariaFieldType == FieldType.Open) as BidField);
        static readonly Lazy<TradeField> _defaultTradeField = new Lazy<TradeField>(() => _fields.SingleOrDefault(it => it.Type == Context.Entities.RecognitionType.Trade && it.VallariaFieldType == FieldType.Open) as TradeField);
        /// <summary>
        /// Each Lazy finds its field once; SingleOrDefault would throw if the array held two fields
        /// with the same type and kind. The overall default is Trade Close.
        /// </summary>
        static readonly Lazy<RecognitionTimeSeriesField> _defaultField = new Lazy<RecognitionTimeSeriesField>(() => _fields.SingleOrDefault(it => it.Type == Context.Entities.RecognitionType.Trade && it.VallariaFieldType == FieldType.Close));
    }
}
