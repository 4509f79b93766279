/*
 * Stores the topic arguments and returns report type 0 for any input. The fixed error text is not
 * read by the factory.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace XL.Rtd
{
    class FixedIncomeLimitsCellParser : RtdTopicParser
    {
        public int Parse(string[] args)
        {
            this.Args = args;
            return 0;
        }

        public string GetErrorText()
        {
            return "Invalid PRDLIMITS RTD call";
        }
    }
}
