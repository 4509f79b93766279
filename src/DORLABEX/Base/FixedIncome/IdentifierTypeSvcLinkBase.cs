/*
 * Provider-side base for the identifier type link: it reads the identifier list request and builds
 * a flat array of EIdentifierType as the reply.
 */
namespace DORLABEX.Base.FixedIncome {
	using CU.ShMem;
	using DORLABEX.Base.Enums;
	using DORLABEX.Base.ProviderKit;

	public class IdentifierTypeSvcLinkBase : TProviderLinkBase<XLIdentifierTypeParamsView, TFlatArray<EIdentifierType>, TFlatNull> {
		public const string SvcLinkName = "IdentifierTypeSvcLink";
		protected IdentifierTypeSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
	}
}
