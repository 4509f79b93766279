/*
 * Defines a shared-memory flat record that carries a process id, a reset flag and a list of field
 * names, plus a view struct that reads those values back from a flat handle. Construct sets the
 * two scalars through nested initializers, then appends the names. GetView wraps this record's own
 * handle, while ConstructView wraps whatever handle it is given. The view stores only that handle
 * and finds each field through one static template record.
 */
using System.Collections.Generic;

using CU.ShMem;

namespace DORLABEX.Base
{
    public class PythonDeltasParams
        : TFlatRecordT<PythonDeltasParamsView>
    {
        public TStringArray FieldNames;
        public TScalar<bool> Reset;
        public TScalar<int> ProcessID;

        /// <summary>
        /// Field names are appended after the initializer, once AutoInit has created the array;
        /// processID identifies the requesting process.
        /// </summary>
        public static PythonDeltasParams Construct(
                int processID,
                bool reset,
                IEnumerable<string> fields)
        {
            var lParams = new PythonDeltasParams {
                ProcessID = { Value = processID },
                Reset = { Value = reset }
            };
            // The names keep the order the enumerable yields them, and an empty sequence leaves
            // FieldNames empty.
            lParams.FieldNames.AppendRange(fields);

            return lParams;
        }

        public PythonDeltasParams()
            : base((ushort)EUserType.PythonDeltasParams)
        {
            // Construct's initializers run only after this constructor returns, so they depend on
            // AutoInit having run first.
            AutoInit();
        }

        public override PythonDeltasParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new PythonDeltasParamsView(flatHandle);
        }

        public override PythonDeltasParamsView GetView()
        {
            // Wraps this record's own handle, so the sender can read its values through the same
            // accessors a receiver uses.
            return new PythonDeltasParamsView(GetHandle(false));
        }
    }

    public struct PythonDeltasParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// The template supplies field positions only; all values come from myHandle.
        /// </summary>
        private static PythonDeltasParams ourRecord;

        public PythonDeltasParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        /// <summary>
        /// The view's accessor order need not match the declaration order, because lookup goes
        /// through the template's fields.
        /// </summary>
        public TScalarView<int> ProcessID => ourRecord.ProcessID.GetRecordItemView(myHandle);
        public TStringArrayView FieldNames => ourRecord.FieldNames.GetRecordItemView(myHandle);
        public TScalarView<bool> Reset => ourRecord.Reset.GetRecordItemView(myHandle);

        static PythonDeltasParamsView()
        {
            // Runs once per view type, on first use, and builds the template with the same
            // parameterless constructor a sender uses, so the layouts agree.
            ourRecord = new PythonDeltasParams();
        }
    }
}
