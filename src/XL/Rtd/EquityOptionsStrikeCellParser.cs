/*
 * Turns strike topic arguments into request parameters, with the symbol at position 1 and an
 * integer index at position 2. Each check records a flag, and GetErrorText turns those flags into
 * one message.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;

namespace XL.Rtd
{
    class EquityOptionsStrikeCellParser : RtdTopicParser
    {
        public bool IsValid = true;
        
        private bool isValidCount = true;
        private bool isValidSymbol = true;
        private bool isValidIndex = true;

        public XLEquityOptionStrikeParams Parse(string[] args)
        {
            this.Args = args;

            isValidCount = Count >= 3;
            isValidSymbol = NotNullOrEmptyAt(1);
            isValidIndex = NotNullOrEmptyAt(2);

            // The index flag is left out here. An empty index then fails the TryParse below and is
            // reported as "Invalid Index".
            IsValid = isValidCount && isValidSymbol;
            if( !IsValid)
            {
                return null;
            }

            int index;
            // For example, arguments at positions 1 and 2 of "IBM" and "2" give Symbol "IBM" and
            // Index 2, while an index of "x" yields null.
            if( int.TryParse( StringAt(2), out index))
            {
                XLEquityOptionStrikeParams ret = new XLEquityOptionStrikeParams();
                ret.Symbol.Set( StringAt(1));
                ret.Index.Set( index);
                return ret;
            }
            
            IsValid = isValidIndex = false;
            return null;
        }

        public string GetErrorText()
        {
            // Checks run in a fixed priority: count, then symbol, then index. Only the first
            // failing check is reported.
            if( !isValidCount)
            {
                return "Unexpected RTD arguments count";
            }

            if( !isValidSymbol)
            {
                return "Missing Symbol";
            }

            if( !isValidIndex)
            {
                return "Invalid Index";
            }
            return "OK";
        }
    }
}
