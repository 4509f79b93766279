/*
 * Validates quote topic arguments in two layouts and builds an XLQuoteCellParams from them,
 * keeping validity flags that GetErrorText turns into a message.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using System.Linq;
using XL.Common;

namespace XL.Rtd
{
    class QuoteCellParser : RtdTopicParser
    {
        public bool IsValid;
        private bool isValidCount;

        private bool isValidSymbol;
        private bool isValidField;

        public QuoteCellParser()
        {
        }

        public XLQuoteCellParams Parse(string[] args)
        {
            this.Args = args;

            // With the RTD identifier at position 0, the symbol and field sit at 1 and 2 and there
            // must be 3 or 7 arguments; otherwise the symbol and field are at 0 and 1 and exactly
            // 2 arguments are accepted.
            if (IsRtdIDAt(0))
            {
                isValidCount = Count == 3 || Count==7;
                isValidSymbol = NotNullOrEmptyAt(1);
                isValidField = NotNullOrEmptyAt(2);
                IsValid = isValidCount && isValidSymbol && isValidField;
                if (!IsValid)
                    return null;

                var rq = new XLQuoteCellParams();
                rq.Symbol.Value = UnquotedStringAt(1);
                rq.Field.Value = StringAt(2);
                rq.IsSnapshot.Value = false;

                // The seven-argument form appends arguments 3 to 6, in order, as analytics
                // parameters.
                if(Count==7)
                {
                    for (int i = 3; i < 7; i++)
                    {
                        var p = StringAt(i);
                        rq.AnalyticsParams.Append(p);
                    }
                }
                return rq;
            }
            else
            {
                isValidCount = Count == 2;
                isValidSymbol = NotNullOrEmptyAt(0);
                isValidField = NotNullOrEmptyAt(1);
                IsValid = isValidCount && isValidSymbol && isValidField;
                if (!IsValid)
                    return null;

                var rq = new XLQuoteCellParams()
                {
                    Symbol = { Value = UnquotedStringAt(0) },
                    Field = { Value = StringAt(1) },
                    IsSnapshot = { Value = false }
                };
                return rq;
            }
        }

        /// <summary>
        /// Reports the first failing check in the order count, symbol, field, based on the latest
        /// Parse; before any Parse every flag is still false, so it reports the count message.
        /// </summary>
        public string GetErrorText()
        {
            if(!isValidCount)
                return "Unexpected RTD arguments count"; 

            if (!isValidSymbol)
                return "Missing Symbol";

            if (!isValidField)
                return "Missing Field";

            return "OK";
        }
    }
}
