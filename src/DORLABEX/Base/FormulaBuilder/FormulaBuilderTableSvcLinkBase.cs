/*
 * Provider-side base for the formula-builder table link. It binds the request view, reply builder
 * and record type to TProviderLinkBase under the fixed SvcLinkName.
 */
using CU.ShMem;
using DORLABEX.Base.ProviderKit;



namespace DORLABEX.Base.FormulaBuilder
{
	//======================================================================
	// FormulaBuilderTableSvcLinkBase
	//----------------------------------------------------------------------
	public class FormulaBuilderTableSvcLinkBase : TProviderLinkBase<
		XLFormulaBuilderParamsView,
		TFormulaBuilderReplyBuilder,
		TVarRecord>
	{
		// static
		//------------------
		public const string SvcLinkName = "FormulaBuilderTableSvcLink";

		/// <summary>
		/// The constructor is protected, so only derived link classes can be created, each
		/// registered under SvcLinkName.
		/// </summary>
		protected FormulaBuilderTableSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName)
		{
		}
	}
}
