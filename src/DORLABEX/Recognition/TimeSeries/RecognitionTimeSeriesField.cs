/*
 * Describes one column of a recognition time series: the CLR type of its values, the recognition
 * type it belongs to, and which of open, high, low or close it holds. AskField, BidField and
 * TradeField fix the recognition type, and TimeField describes the DateTime time line.
 */
using System;

namespace DORLABEX.Recognition.TimeSeries
{
    public abstract class RecognitionTimeSeriesField
    {
        /// <summary>
        /// Without a display name, the generated name serves as both Name and DisplayName, for
        /// example "IM Bid Close" for Bid and Close.
        /// </summary>
        public RecognitionTimeSeriesField(Type cl, Context.Entities.RecognitionType type, FieldType vallariaFieldType, bool isForexConvertible = false) : this(cl, $"{FIELD_PREFIX}{type}{FIELD_NAME_SEPARATOR}{vallariaFieldType}", type, vallariaFieldType, isForexConvertible)
        {

        }

        public RecognitionTimeSeriesField(Type cl, string displayName, Context.Entities.RecognitionType type, FieldType vallariaFieldType, bool isForexConvertible = false)
        {
            // Name is always built from the type and field kind, so two fields with equal pairs
            // share a Name whatever their display names.
            this.Name = $"{FIELD_PREFIX}{type}{FIELD_NAME_SEPARATOR}{vallariaFieldType}";
            this.FieldType = cl;
            this.DisplayName = displayName;
            this.IsForexConvertible = isForexConvertible;
            this.Type = type;
            this.VallariaFieldType = vallariaFieldType;
        }

        public bool IsHidden { get; }
        public string Name { get; }
        public string AbbreviatedName { get; }
        public Type FieldType { get; }
        public string DisplayName { get; }
        public bool IsForexConvertible { get; }
        public Context.Entities.RecognitionType Type { get; }
        public FieldType VallariaFieldType { get; }

        const string FIELD_NAME_SEPARATOR = " ";
        const string FIELD_PREFIX = "IM ";
    }

    class AskField : RecognitionTimeSeriesField
    {
        public AskField(Type cl, FieldType vallariaFieldType, bool isForexConvertible = false) : base(cl, Context.Entities.RecognitionType.Ask, vallariaFieldType,isForexConvertible)
        {

        }

        public AskField(Type cl, string displayName, FieldType vallariaFieldType, bool isForexConvertible = false) : base(cl, displayName, Context.Entities.RecognitionType.Ask, vallariaFieldType, isForexConvertible)
        {

        }
    }
    class BidField : RecognitionTimeSeriesField
    {
        public BidField(Type cl, FieldType vallariaFieldType, bool isForexConvertible = false) : base(cl, Context.Entities.RecognitionType.Bid, vallariaFieldType, isForexConvertible)
        {

        }

        public BidField(Type cl, string displayName, FieldType vallariaFieldType, bool isForexConvertible = false) : base(cl, displayName, Context.Entities.RecognitionType.Bid, vallariaFieldType, isForexConvertible)
        {

        }
    }

    class TradeField : RecognitionTimeSeriesField
    {
        public TradeField(Type cl, FieldType vallariaFieldType, bool isForexConvertible = false) : base(cl, Context.Entities.RecognitionType.Trade, vallariaFieldType ,isForexConvertible)
        {

        }

        public TradeField(Type cl, string displayName, FieldType vallariaFieldType, bool isForexConvertible = false) : base(cl, displayName, Context.Entities.RecognitionType.Trade, vallariaFieldType, isForexConvertible)
        {

        }
    }

    public class TimeField : RecognitionTimeSeriesField
    {
        /// <summary>
        /// Name becomes "IM Time Open" while DisplayName is "TimeLine"; Open only fills the field
        /// kind.
        /// </summary>
        public TimeField() : base(typeof(DateTime), "TimeLine", Context.Entities.RecognitionType.Time, global::DORLABEX.Recognition.TimeSeries.FieldType.Open)
        {

        }
    }
}
