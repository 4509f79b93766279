/*
 * Checks quote board definition arguments and returns the same array on success or null on
 * failure, with GetErrorText naming the first failed check. At least five arguments are needed.
 * Slots 1 to 3 are decoded in place, and slots 1 and 3 must each hold a non-empty '|'-separated
 * list.
 */
using CU.ShMem;

namespace XL.Rtd
{
    class QuoteBoardDefCellParser : RtdTopicParser
    {
        public bool IsValid;
        private bool isValidCount;
        private bool isValidUnderlyingFilter;
        private bool isValidFields;

        public string[] Parse(string[] args)
        {
            Args = args;

            isValidCount = Count >= 5;

            if (isValidCount)
            {
                Args[1] = TRemoteString.Decode(Args[1]);
                Args[2] = TRemoteString.Decode(Args[2]);
                Args[3] = TRemoteString.Decode(Args[3]);

                isValidUnderlyingFilter = !IsNullOrEmptyArrayAt(1, '|');
                isValidFields = !IsNullOrEmptyArrayAt(3, '|');
            }

            // With too few arguments, the filter and fields flags keep their earlier values, but
            // the count flag alone already makes the result invalid.
            IsValid = isValidCount && isValidUnderlyingFilter && isValidFields;

            if (!IsValid)
            {
                return null;
            }

            return args;
        }

        public string GetErrorText()
        {
            if (!isValidCount)
            {
                return "Unexpected RTD arguments count";
            }

            if (!isValidUnderlyingFilter)
            {
                return "Missing Underlying Filter";
            }

            if (!isValidFields)
            {
                return "Missing Fields";
            }

            return "OK";
        }
    }
}
