/*
 * Wraps an integer symbol type code and looks up its short and long display names in a fixed
 * table. Each table record builds its own SymbolType once, so Parse, FromTypeCode and AsArray hand
 * out those shared instances. The public constructor creates a new one for any code, listed or
 * not, and codes with no record give empty names.
 */
using System;
using System.Collections;

namespace DalleZo.Avalanche {
    public class SymbolType {
        /// <summary>
        /// One table row; its SymbolType field is the instance returned for that code by the lookup
        /// methods.
        /// </summary>
        private class SymbolTypeRecord {
            public readonly int TypeCode;
            public readonly string LongName;
            public readonly string ShortName;
            public readonly SymbolType SymbolType;

            public SymbolTypeRecord(int typeCode, string shortName, string longName) {
                TypeCode = typeCode;
                ShortName = shortName;
                LongName = longName;
                SymbolType = new SymbolType(typeCode);
            }
        }

        /// <summary>
        /// NONE has no row, and FromTypeCode maps it to null.
        /// </summary>
        public const int NONE = -1;
        public const int INDEX = 0;
        public const int INDEX_OPTION = 1;
        public const int FUTURE = 2;
        public const int FUTURE_OPTION = 3;
        public const int EQUITY = 4;
        public const int EQUITY_OPTION = 5;
        public const int PLATTS = 6;
        public const int EQUITY_FUTURE = 7;
        public const int SPREAD = 8;
        public const int TERMED_SUPPLIER = 11;
        public const int CASH_PRICE = 12;
        public const int CASH_BOND = 13;
        public const int FOREX = 14;
        public const int LME_SPREAD = 15;
        public const int LME_WAREHOUSE = 16;
        public const int CURRENCY_OPTION = 17;
        public const int MONEY_FUND = 18;
        public const int MUTUAL_FUND = 19;
        public const int GARVIN_BOND = 20;

        /// <summary>
        /// Table order, not code order, sets the order of AsArray and of matches in Parse;
        /// EQUITY_FUTURE comes before PLATTS, and codes 9 and 10 have no row.
        /// </summary>
        private static SymbolTypeRecord[] ourSymbolTypeRecords = new[] {
            new SymbolTypeRecord(INDEX, "Ind", "Index"),
            new SymbolTypeRecord(INDEX_OPTION, "IndOp", "Index Option"),
            new SymbolTypeRecord(FUTURE, "Fut", "Future"),
            new SymbolTypeRecord(FUTURE_OPTION, "FutOp", "Future Option"),
            new SymbolTypeRecord(EQUITY, "Stock", "Stock"),
            new SymbolTypeRecord(EQUITY_OPTION, "StockOp", "Stock Option"),
            new SymbolTypeRecord(EQUITY_FUTURE, "SSF", "Single Stock Future"),
            new SymbolTypeRecord(PLATTS, "PLATTS", "PLATTS"),
            new SymbolTypeRecord(SPREAD, "FutSprd", "Future Spread"),
            new SymbolTypeRecord(TERMED_SUPPLIER, "TermSupl", "Termed Supplier"),
            new SymbolTypeRecord(CASH_PRICE, "CshPrice", "Cash Price"),
            new SymbolTypeRecord(CASH_BOND, "CshBond", "Cash Bond"),
            new SymbolTypeRecord(FOREX, "Forex", "Forex"),
            new SymbolTypeRecord(LME_SPREAD, "LMESp", "LME Spread"),
            new SymbolTypeRecord(LME_WAREHOUSE, "LMEWh", "LME Warehouse"),
            new SymbolTypeRecord(CURRENCY_OPTION, "CurOp", "Currency Option"),
            new SymbolTypeRecord(MONEY_FUND, "MonFnd", "Money Fund"),
            new SymbolTypeRecord(MUTUAL_FUND, "MutFnd", "Mutual Fund"),
            new SymbolTypeRecord(GARVIN_BOND, "GBond", "Garvin Bond"),
        };

        private int myTypeCode;

        /// <summary>
        /// Any integer is accepted. Equals is not overridden, so two instances for the same code
        /// are equal only if they are the same object; compare TypeCode instead.
        /// </summary>
        public SymbolType(int typeCode) {
            myTypeCode = typeCode;
        }

        public int TypeCode {
            get { return myTypeCode; }
        }

        public bool IsOption {
            // Only these three codes return true; every other code, including one with no row,
            // returns false.
            get {
                switch (myTypeCode) {
                    case INDEX_OPTION:
                    case FUTURE_OPTION:
                    case EQUITY_OPTION:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public string LongName {
            // Linear scan of the table; a code without a row, e.g. 9, gets an empty string, which
            // ToString also returns.
            get {
                foreach (var rec in ourSymbolTypeRecords) {
                    if (myTypeCode == rec.TypeCode) {
                        return rec.LongName;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Same scan as LongName, returning the short form or an empty string.
        /// </summary>
        public string ShortName {
            get {
                foreach (var rec in ourSymbolTypeRecords) {
                    if (myTypeCode == rec.TypeCode) {
                        return rec.ShortName;
                    }
                }
                return "";
            }
        }

        public override string ToString() {
            return LongName;
        }

        /// <summary>
        /// Builds a new array on each call, filled with the shared record instances in table order.
        /// </summary>
        public static SymbolType[] AsArray() {
            ArrayList types = new ArrayList();
            foreach (var rec in ourSymbolTypeRecords) {
                types.Add(rec.SymbolType);
            }
            return (SymbolType[])types.ToArray(typeof(SymbolType));
        }

        /// <summary>
        /// Trims and upper-cases the input, then compares it with each row's short name and long
        /// name, upper-cased. Example: " futop " becomes "FUTOP" and matches the short name FutOp,
        /// returning the FUTURE_OPTION instance. No match returns null, and a null argument throws.
        /// </summary>
        public static SymbolType Parse(string shortOrLongName) {
            string valueToParse = shortOrLongName.ToUpper().Trim();
            foreach (var rec in ourSymbolTypeRecords) {
                if (rec.ShortName.ToUpper() == valueToParse) { return rec.SymbolType; }
                if (rec.LongName.ToUpper() == valueToParse) { return rec.SymbolType; }
            }
            return null;
        }

        /// <summary>
        /// True when Parse finds a row, so the same trimming and case rules apply.
        /// </summary>
        public static bool IsValidName(string shortOrLongName) {
            return Parse(shortOrLongName) != null;
        }

        /// <summary>
        /// Returns the shared instance for a listed code and null for NONE or any unlisted code.
        /// </summary>
        public static SymbolType FromTypeCode(int symbolTypeCode) {
            if (symbolTypeCode == -1) {
                return null;
            }

            foreach (var rec in ourSymbolTypeRecords) {
                if (rec.TypeCode == symbolTypeCode) {
                    return rec.SymbolType;
                }
            }
            return null;
        }
    }
}
