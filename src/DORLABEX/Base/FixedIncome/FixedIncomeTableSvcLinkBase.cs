/*
 * Provider-side base for the fixed-income table link: it reads the table request view and fills a
 * quote-table reply. Its helpers pass cell values and key handles straight to ReplyBuilder.
 */
namespace DORLABEX.Base.FixedIncome {
	using System.Collections.Generic;
	using CU.ShMem;
	using DORLABEX.Base.ProviderKit;
	using DORLABEX.Base.Quotes;

	public class FixedIncomeTableSvcLinkBase : TProviderLinkBase<XLFixedIncomeParamsView, TQuoteTableReplyBuilder, TVarRecord> {
		public const string SvcLinkName = "FITableSvcLink";
		protected FixedIncomeTableSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
		protected void MergeCell(TStringParam symbol, TStringParam field, object? objValue) { ReplyBuilder.MergeCell(symbol.String, field.String, objValue); }
		protected void ForceKeys(IEnumerable<FlatHandle> keyHandles, int count = -1) { ReplyBuilder.ForceKeys(keyHandles, count); }
	}
}
