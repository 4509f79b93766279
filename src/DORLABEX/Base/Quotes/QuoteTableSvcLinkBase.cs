/*
 * Provider-side base for quote-table links. Derived classes fill the reply one cell at a time,
 * keyed by symbol and field, through the table reply builder.
 */
using System;

using CU;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.ProviderKit;



namespace DORLABEX.Base.Quotes
{
	//======================================================================
	// QuoteTableSvcLinkBase
	//----------------------------------------------------------------------
	public class QuoteTableSvcLinkBase : TProviderLinkBase<
		XLQuoteTableParamsView,
		TQuoteTableReplyBuilder,
		TVarRecord>
	{
		// static
		//------------------
		public const string SvcLinkName = "QuoteTableSvcLink";

		//------------------
		protected QuoteTableSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName)
		{}

		//------------------
		protected void MergeCell(TStringParam symbol, TStringParam field, object objValue)
		{
			// Both names are re-wrapped from their managed strings. The builder therefore always
			// receives string-based parameters, even when the caller passed handle-backed ones.
			ReplyBuilder.MergeCell((TStringParam) symbol.String, (TStringParam) field.String, objValue);
		}
	}
}
