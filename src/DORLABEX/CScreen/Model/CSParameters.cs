/*
 * Request parameters for a screen that extend CSAction, so they travel as a signal of type 504 and
 * default to the REFRESH action. They name a workbook, worksheet and cell address, plus filters,
 * fields, sort order, precision and snapshot mode. Id and Tag are NonSerialized, so binary
 * serialization drops them and they come back as default values.
 */
using System;

namespace DORLABEX.CScreen.Model
{
    [Serializable]
    public sealed class CSParameters : CSAction
    {
        /// <summary>
        /// Hides the base constant; the SignalTypeId override lets even a CSAction-typed reference
        /// report 504.
        /// </summary>
        public new const short SIGNAL_TYPE_ID = 504;

        public override short SignalTypeId => SIGNAL_TYPE_ID;

        [NonSerialized]
        private int _id;
        public int Id { get => _id; set => _id = value; }
        public int? Handle { get; set; }
        public string WorkbookName { get; set; }
        public string Worksheet { get; set; }
        public string CellAddress { get; set; }
        public string UnderlyingFilter { get; set; }
        public string StrategyFilter { get; set; }
        public string Fields { get; set; }
        public string SortOrder { get; set; }
        public bool IsSnapshot { get; set; }
        public int Precision { get; set; }

        [NonSerialized]
        private object _tag;
        public object Tag { get => _tag; set => _tag = value; }

        public CSParameters(CSAction.ActionType action = CSAction.ActionType.REFRESH) : base(action) { }

        #region Overrides
        public override string ToString()
        {
            return $"{GetType()}[Handle: {Handle}; WorkbookName: {WorkbookName}; Worksheet: {Worksheet}; CellAddress: {CellAddress}; UnderlyingFilter: {UnderlyingFilter}; StrategyFilter: {StrategyFilter}; Fields: {Fields}; SortOrder: {SortOrder}; Precision: {Precision}; IsSnapshot: {IsSnapshot}; Action: {Action}; Id: {Id}; Tag: {Tag}]";
        }
        #endregion Overrides
    }
}
