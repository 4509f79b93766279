/*
 * Validates RTD topic arguments for a fixed-income cell and turns them into an
 * XLFixedIncomeCellParams request. Parse checks the argument count, the identifier and field
 * slots, and a caller cell read with XLEasyCell.ParseA1. It records each check in a flag and
 * returns null on any failure, and GetErrorText reads those flags afterwards. The parsed caller
 * cell is kept for the factory through LastCallerCell. Because all of this state lives in fields,
 * GetErrorText and LastCallerCell only describe the Parse call just made.
 */
using CU.ShMem;
using DORLABEX.Base;
using XL.Common;

namespace XL.Rtd
{
    class FixedIncomeCellParser : RtdTopicParser
    {
        public bool IsValid;
        private bool isValidCount;
        private bool isValidSymbol;
        private bool isValidField;
        private bool isValidCallerCell;
        private string myCallerCellStr;
        private XLEasyCell myCallerCell;

        public XLFixedIncomeCellParams Parse(string[] args)
        {
            Args = args;

            // Exactly four arguments: index 1 is the caller cell, 2 the identifier and 3 the
            // field. Index 0 is not checked here.
            isValidCount = Count == 4;
            isValidSymbol = NotNullOrEmptyAt(2);
            isValidField = NotNullOrEmptyAt(3);

            myCallerCellStr = StringAt(1);
            // A null result from ParseA1 marks the caller cell invalid.
            myCallerCell = XLEasyCell.ParseA1(myCallerCellStr);
            isValidCallerCell = myCallerCell is not null;

            IsValid = isValidCount && isValidSymbol && isValidField && isValidCallerCell;

            if (!IsValid)
            {
                return null;
            }

            // The identifier is unquoted while the field is taken as is; the raw caller-cell
            // string becomes the source cell, and snapshot mode is off.
            var rq = new XLFixedIncomeCellParams()
            {
                XLSrcCell = { Value = myCallerCellStr },
                Identifier = { Value = UnquotedStringAt(2) },
                Field = { Value = StringAt(3) },
                IsSnapshot = { Value = false },
            };

            return rq;
        }

        /// <summary>
        /// Alternative layout without a caller cell. When index 0 holds the RTD ID, the identifier
        /// and field sit at 1 and 2 and the count must be 3 or 7. Otherwise they sit at 0 and 1,
        /// with exactly two arguments.
        /// </summary>
        public XLFixedIncomeCellParams Parse_bak(string[] args)
        {
            Args = args;

            if (IsRtdIDAt(0))
            {
                isValidCount = Count == 3 || Count == 7;
                isValidSymbol = NotNullOrEmptyAt(1);
                isValidField = NotNullOrEmptyAt(2);

                IsValid = isValidCount && isValidSymbol && isValidField;

                if (!IsValid)
                {
                    return null;
                }

                var rq = new XLFixedIncomeCellParams()
                {
                    Identifier = { Value = UnquotedStringAt(1) },
                    Field = { Value = StringAt(2) },
                    IsSnapshot = { Value = false },
                };

                return rq;
            }
            else
            {
                isValidCount = Count == 2;
                isValidSymbol = NotNullOrEmptyAt(0);
                isValidField = NotNullOrEmptyAt(1);

                IsValid = isValidCount && isValidSymbol && isValidField;

                if (!IsValid)
                {
                    return null;
                }

                var rq = new XLFixedIncomeCellParams()
                {
                    Identifier = { Value = UnquotedStringAt(0) },
                    Field = { Value = StringAt(1) },
                    IsSnapshot = { Value = false },
                };

                return rq;
            }
        }

        public string LastCallerCellStr => myCallerCellStr;

        public XLEasyCell LastCallerCell => myCallerCell;

        /// <summary>
        /// Flags are tested in the order count, symbol, field, so an argument list failing several
        /// checks reports only the first of these.
        /// </summary>
        public string GetErrorText()
        {
            if (!isValidCount)
            {
                return "Unexpected RTD arguments count";
            }

            if (!isValidSymbol)
            {
                return "Missing Symbol";
            }

            if (!isValidField)
            {
                return "Missing Field";
            }


            return "OK";
        }
    }
}
