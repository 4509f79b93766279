/*
 * Gives read access to one formula-cell parameter record in flat memory by pairing a handle with
 * one shared prototype record. Each property asks the matching field of that prototype for a view
 * placed at the stored handle, so the struct itself carries nothing but the handle.
 */
namespace DORLABEX.Base
{
    using System;
    using CU.ShMem;


    public struct XLFormulaCellValueParamsView
    {
        private FlatHandle myHandle;
        private static XLFormulaCellValueParams ourRecord;

        public XLFormulaCellValueParamsView(FlatHandle flatHandle)
        {
            this.myHandle = flatHandle;
        }

        public TScalarView<ushort> Id =>
            ourRecord.Id.GetRecordItemView(myHandle);

        public TScalarView<DateTime> DateTime =>
            ourRecord.DateTime.GetRecordItemView(myHandle);

        public TScalarView<int> BarIndex =>
            ourRecord.BarIndex.GetRecordItemView(myHandle);

        public XLFormulaValueParamsView FormulaParams =>
            ourRecord.FormulaParams.GetRecordItemView(myHandle);

        public TScalarView<int> FormulaIndex =>
            ourRecord.FormulaIndex.GetRecordItemView(myHandle);

        public TStringView Key =>
            ourRecord.Key.GetRecordItemView(myHandle);

        /// <summary>
        /// Runs once before the first use of the type; every instance of the view shares this one
        /// prototype to locate its fields.
        /// </summary>
        static XLFormulaCellValueParamsView()
        {
            ourRecord = new XLFormulaCellValueParams();
        }
    }
}
