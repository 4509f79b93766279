/*
 * Defines a flat record that pairs one symbol with a process id, plus a view struct that reads
 * both back from a flat handle. Construct fills both fields in one object initializer. The view
 * keeps only the handle and resolves each field through a single static template record built by
 * its static constructor.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public class PythonQuoteParams
        : TFlatRecordT<PythonQuoteParamsView>
    {
        public TString Symbol;
        public TScalar<int> ProcessID;

        /// <summary>
        /// Pairs one symbol with the id of the requesting process.
        /// </summary>
        public static PythonQuoteParams Construct(
                string symbol,
                int processID)
        {
            // Nested initializers set Value on field objects that the constructor's AutoInit has
            // already created, rather than replacing those objects.
            return new PythonQuoteParams {
                Symbol = { Value = symbol }, ProcessID = { Value = processID }
            };
        }

        public PythonQuoteParams()
            : base((ushort)EUserType.PythonQuoteParams)
        {
            AutoInit();
        }

        public override PythonQuoteParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new PythonQuoteParamsView(flatHandle);
        }

        public override PythonQuoteParamsView GetView()
        {
            return new PythonQuoteParamsView(GetHandle(false));
        }
    }

    public struct PythonQuoteParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// One template is shared by every view of this type.
        /// </summary>
        private static PythonQuoteParams ourRecord;

        public PythonQuoteParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        /// <summary>
        /// Reads the sender's values through the handle; the template only supplies the layout.
        /// </summary>
        public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);
        public TScalarView<int> ProcessID => ourRecord.ProcessID.GetRecordItemView(myHandle);

        static PythonQuoteParamsView()
        {
            // Built from the parameterless constructor, so the template's layout matches a record
            // made by Construct.
            ourRecord = new PythonQuoteParams();
        }
    }
}
