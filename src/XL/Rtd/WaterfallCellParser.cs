/*
 * Validates the eleven positional arguments of a waterfall topic and turns them into an
 * XLWaterfallCellParams, keeping validity flags that GetErrorText reports.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;
using System.Linq;
using UI.Common.Data;
using XL.Common;

namespace XL.Rtd
{
    class WaterfallCellParser : RtdTopicParser
    {
        public bool IsValid = true;
        private bool isValidCount=true;
        private bool isValidSymbols=true;
        private bool isValidField=true;
        private bool isValidIndex=true;
        public WaterfallCellParser()
        {
        }

        /// <summary>
        /// An exact enum member name or a numeric string is accepted first; otherwise a few
        /// lower-cased friendly names are mapped, and any other text falls back to all data.
        /// </summary>
        static ETimeAndSalesTickTypeFilter ConvertTypeFilter(string input)
        {
            ETimeAndSalesTickTypeFilter result;
            if (Enum.TryParse(input, out result))
                return result;

            switch (input.ToLower())
            {
                case "asks":
                    return ETimeAndSalesTickTypeFilter.ETSTFAsks;
                case "bids":
                    return ETimeAndSalesTickTypeFilter.ETSTFBids;
                case "bidsandasks":
                    return ETimeAndSalesTickTypeFilter.ETSTFQuotes;
                case "trades":
                    return ETimeAndSalesTickTypeFilter.ETSTFTrades;
                case "tradesnosettles":
                    return ETimeAndSalesTickTypeFilter.ETSTFTradesNoSettles;
                case "blocks":
                    return ETimeAndSalesTickTypeFilter.ETSTFBlocks;
                default:
                    return ETimeAndSalesTickTypeFilter.ETSTFAllData;
            }
        }

        public XLWaterfallCellParams Parse(string[] args)
        {
            this.Args = args;

            // Argument 1 is decoded with TRemoteString.Decode before the checks, so validation and
            // splitting both see the decoded symbol list.
            if(NotNullOrEmptyAt(1))
            {
                Args[1] = TRemoteString.Decode(Args[1]);
            }
            isValidCount = Count == 11;
            isValidSymbols = NotNullOrEmptyArrayAt(1, '|');
            isValidField = NotNullOrEmptyAt(2);
            IsValid = isValidCount && isValidSymbols && isValidField;
            if (!IsValid)
                return null;

            int row;
            // A non-integer row at argument 3 sets the index flag, whose message is reported only
            // after the count, symbol and field messages.
            if (!int.TryParse(StringAt(3), out row))
            {
                IsValid = isValidIndex = false;
                return null;
            }

            var param = new XLWaterfallCellParams();

            // Symbols are split on '|', with empty entries dropped and each entry trimmed: "A|
            // B||C" gives A, B and C.
            param.Symbols.AppendRange(StringAt(1).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select((it) => it.Trim()));
            param.Field.Set(StringAt(2));
            param.Row.Set(row);

            // Arguments 4 to 7 are stored as given; argument 8 is the tick-type filter and
            // argument 10 the conditions logic.
            param.PriceFilter.Set(StringAt(4));
            param.ValueFilter.Set(StringAt(5));
            param.SizeFilter.Set(StringAt(6));
            param.BrokerIDFilter.Set(StringAt(7));
            param.TypeFilter.Set((int)ConvertTypeFilter(StringAt(8)));
            // Conditions are comma-separated and trimmed; a null argument adds nothing.
            param.ConditionsFilter.AppendRange(StringAt(9)?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select((it) => it.Trim()) ?? Enumerable.Empty<string>());
            param.ConditionsLogic.Set(StringAt(10));

            return param;
        }

        public string GetErrorText()
        {
            if (!isValidCount)
                return "Unexpected RTD arguments count";

            if (!isValidSymbols)
                return "Missing Symbols";

            if (!isValidField)
                return "Missing Field";

            if (!isValidIndex)
                return "Invalid Index";

            return "OK";
        }
    }
}
