/*
 * Builds an expression request from three topic arguments: an encoded expression at position 1, an
 * aggregation code at position 2 and a bar time at position 3. Each failure stores a message
 * through SetError and returns null. Every Parse starts by clearing that message, so GetErrorText
 * returns an empty string after a successful parse.
 */
using System;
using CU;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.DataPoint;
using Enums = DORLABEX.Base.Enums;

namespace XL.Rtd
{
    class ExpressionCellParser : RtdTopicParser
    {
        private string myErrorText;
        private StrReader myStrReader = new StrReader();

        private XLExpressionPointParams SetError( string errorText) {
            myErrorText = errorText;
            return null;
        }

        public XLExpressionPointParams Parse(string[] args)
        {
            Args = args;
            myErrorText = string.Empty;
            
            // The emptiness test runs on the encoded text, before it is decoded.
            string expression = StringAt(1);
            if( string.IsNullOrEmpty(expression))
                return SetError( "Missing expression");
            
            expression = TRemoteString.Decode( expression);

            // All three arguments are checked for presence before the aggregation is parsed, so a
            // missing bar time is reported ahead of a malformed aggregation.
            string sAgg = StringAt(2);
            if( string.IsNullOrEmpty(sAgg))
                return SetError( "Missing aggregation");
                        
            string barTimeStr = StringAt(3);
            if( string.IsNullOrEmpty(barTimeStr))
                return SetError( "Missing bar time");

            CUAggregation agg;
            if( !CUAggregation.Codec.TryParse( sAgg, out agg)) {
                return SetError( "Error parsing aggregation");
            }

            // A successful codec parse alone is not enough: an aggregation that maps to Unknown is
            // also rejected.
            Enums.EAggregation eAgg = Enums.EAggregationEnum.Decode(agg);
            if( eAgg == Enums.EAggregation.Unknown) {
                return SetError( "Error decoding aggregation (CUAggregation => EAggregation)");
            }
                
            // Both IntervalCount and Minutes come from the same aggregation count. For example, a
            // count of 5 sets both to 5, while a count of 0 or below leaves both unset.
            int intervalCount = agg.AggCount.Value;
            int minutes = intervalCount;
            Enums.EFill fill = Enums.EFillEnum.FromCUID( agg);

            DateTime barTime = SafeParseDateTime( barTimeStr);
            // ToUniversalTime treats a time of unspecified kind as local time, so the bar time is
            // read in the machine's time zone before it is stored as UTC.
            DateTime barTimeUtc = barTime.ToUniversalTime();

            XLExpressionPointParams rq = new XLExpressionPointParams();
            rq.Expression.Value         = expression;
            rq.Interval.Value           = eAgg;
            
            if( intervalCount > 0)
                rq.IntervalCount.Value      = intervalCount;
            
            if( minutes > 0)
                rq.Minutes.Value            = minutes;
            
            rq.Fill.Value               = fill;
            rq.Time.Value               = barTimeUtc;
            rq.TimeOfDayRange.Value     = agg.TimeOfDayRange.ToString();

            return rq;
        }

        public string GetErrorText()
        {
            return myErrorText;
        }
    }
}
