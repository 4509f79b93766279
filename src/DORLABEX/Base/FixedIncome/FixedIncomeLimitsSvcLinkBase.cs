/*
 * Provider-side base for the fixed-income limits link: it reads an int scalar request view and
 * builds a string reply.
 */
namespace DORLABEX.Base.FixedIncome {
	using CU.ShMem;
	using DORLABEX.Base.ProviderKit;

	public class FixedIncomeLimitsSvcLinkBase : TProviderLinkBase<TScalarView<int>, TString, TFlatNull> {
		public const string SvcLinkName = "FixedIncomeLimitsSvcLink";
		protected FixedIncomeLimitsSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
	}

}
