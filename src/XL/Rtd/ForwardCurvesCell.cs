/*
 * Forward curve cells reuse FormulaCell unchanged; the constructor only passes its arguments
 * through.
 */
#region Uses

using CU.ShMem;
using CU.Core;
using DORLABEX.Base;

using XL.Rtd;
#endregion


namespace XL.Rtd {
	class ForwardCurvesCell : FormulaCell {
		public ForwardCurvesCell(IRtdTopicManager parent, int topicID, XLFormulaCellValueParams rq)
			: base(parent, topicID, rq) {
		}
	}
}
