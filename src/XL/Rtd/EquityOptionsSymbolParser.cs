/*
 * Reads option symbol topic arguments: the symbol is required at position 1, and an optional type
 * and price follow it. A leading marker can precede the type: "F" rejects the request, while "S"
 * is skipped. Flags from the last call drive GetErrorText.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;

namespace XL.Rtd
{
    class EquityOptionsSymbolParser : RtdTopicParser
    {
        public bool IsValid = true;
        
        private bool isValidCount = true;
        private bool isValidSymbol = true;
        private bool isStosks=true;

        public XLEquityOptionSymbolParams Parse(string[] args)
        {
            this.Args = args;

            // Between two and five arguments are accepted. Five fill every slot only when the "S"
            // marker is present.
            isValidCount = Count >= 2 && Count <= 5;
            isValidSymbol = NotNullOrEmptyAt(1);

            IsValid = isValidCount && isValidSymbol;
            if( !IsValid)
            {
                return null;
            }

            XLEquityOptionSymbolParams ret;

            int ix = 1;
            string symbol = StringAt(ix++);
            // Markers are compared after trimming and upper-casing, so " f " is rejected in the
            // same way as "F".
            if( StringAt(ix)?.Trim().ToUpper() == "F") {
                IsValid = isStosks = false;
                return null;
            }
            
                
            if( StringAt(ix)?.Trim().ToUpper() == "S")
                ix++;
            
            ret = new XLEquityOptionSymbolParams();
            ret.Symbol.Set( symbol);
            
            // The type and price are read positionally after any marker. For example,
            // "IBM","s","C","150" gives Type "C" and Price "150", while "IBM","C" sets only the
            // Type. Without the marker, an argument at position 4 is ignored.
            if( ix < Count)
                 ret.Type.Set( StringAt( ix++));

            if( ix < Count) 
                ret.Price.Set( StringAt( ix));
                   
     
            return ret;
        }

        public string GetErrorText()
        {
            if( !isValidCount)
            {
                return "Unexpected RTD arguments count";
            }

            if( !isValidSymbol)
            {
                return "Missing Symbol";
            }

            if( !isStosks) {
                return "Wrong Request";
            }
            return "OK";
        }
    }
}
