/*
 * Validates six RTD arguments for a recognition cell and builds an XLRecognitionCellParams request
 * from them. The symbol and field lists arrive encoded; they are decoded in place with
 * TRemoteString.Decode, then split on '|' into trimmed, non-empty entries. Row count and index
 * must parse as integers. Each failure sets a flag and returns null, and GetErrorText names the
 * first failed check.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;
using System.Linq;

namespace XL.Rtd
{
    [Obsolete("XLRecognitionCellParams is obsolete. Use XLRecognitionTableParams [IsSnapshot = false] instead.")]
    class IceChatCellParser : RtdTopicParser
    {
        /// <summary>
        /// Flags start true so that a skipped check doesn't count as failed; the symbol and field
        /// lists are checked only when the count is right.
        /// </summary>
        public bool IsValid = true;
        private bool isValidCount = true;
        private bool isValidSymbols = true;
        private bool isValidField = true;
        private bool isValidFields = true;
        private bool isValidIndex = true;
        private bool isRowCount = true;

        public XLRecognitionCellParams Parse(string[] args)
        {
            Args = args;

            isValidCount = Count == 6;

            if (isValidCount)
            {
                // Decoding runs only after the count check, since indexes 1 and 2 must exist.
                Args[1] = TRemoteString.Decode(Args[1]);
                Args[2] = TRemoteString.Decode(Args[2]);

                isValidSymbols = NotNullOrEmptyArrayAt(1, '|');
                isValidFields = NotNullOrEmptyArrayAt(2, '|');
            }

            isValidField = NotNullOrEmptyAt(4);

            IsValid = isValidCount && isValidSymbols && isValidFields && isValidField;

            if (!IsValid)
            {
                return null;
            }

            // Row count and index are parsed only after the list and field checks pass, and each
            // has its own flag for GetErrorText.
            if (!int.TryParse(StringAt(3), out int rowCount))
            {
                IsValid = isRowCount = false;
                return null;
            }

            if (!int.TryParse(StringAt(5), out int index))
            {
                IsValid = isValidIndex = false;
                return null;
            }

            var rq = new XLRecognitionCellParams();
            // Example, after decoding: "A| B|" yields filter entries A and B, with the empty piece
            // dropped and spaces trimmed.
            rq.FilterList.AppendRange(StringAt(1).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(it => it.Trim()));
            rq.AllFields.AppendRange(StringAt(2).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(it => it.Trim()));
            rq.RowCount.Set(rowCount);
            rq.Field.Set(StringAt(4));
            rq.Index.Set(index);
            rq.IsSnapshot.Set(false);

            return rq;
        }

        public string GetErrorText()
        {
            // The order here decides which message wins: count, symbols, field, fields, index,
            // then row count.
            if (!isValidCount)
            {
                return "Unexpected RTD arguments count";
            }

            if (!isValidSymbols)
            {
                return "Missing Symbols";
            }

            if (!isValidField)
            {
                return "Missing Field";
            }

            if (!isValidFields)
            {
                return "Missing Fields";
            }

            if (!isValidIndex)
            {
                return "Invalid Index";
            }

            if (!isRowCount)
            {
                return "Invalid row count";
            }

            return "OK";
        }
    }
}
