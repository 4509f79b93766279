/*
 * Provider-side base for quote-record links. Derived classes report results per field name,
 * writing either a value or an error text into the shared ReplyBuilder.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.ProviderKit;



namespace DORLABEX.Base.Quotes
{
	//======================================================================
	// QuoteRecordSvcLinkBase
	//----------------------------------------------------------------------
	public class QuoteRecordSvcLinkBase : TProviderLinkBase<
		XLQuoteRecordParamsView,
		TVarValueRecord,
		TFlatNull>
	{
		/// <summary>
		/// This name is passed to TProviderLinkBase to identify the link.
		/// </summary>
		public const string SvcLinkName = "QuoteRecordSvcLink";

		//------------------
		protected QuoteRecordSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName)
		{
		}

		//------------------
		protected void MergeCell(TStringParam name, object objValue)
		{
			// Stores the boxed value under the field name through the builder's object setter.
			ReplyBuilder.SetObjValue(name, objValue);
		}

		//------------------
		protected void SetError(TStringParam name, string error)
		{
			// Records an error text in place of a value for the named field.
			ReplyBuilder.SetError(name, error);
		}
	}
}
