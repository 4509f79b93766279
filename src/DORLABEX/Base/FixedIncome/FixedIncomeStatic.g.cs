namespace DORLABEX.Base.FixedIncome {
	using System;
	using CU.ShMem;

	public class FixedIncomeLimitsSvc : NodeSvcTT<FixedIncomeLimitsSvc, TScalar<int>, TScalarView<int>, TStringView, TFlatNullView> {
		public static readonly TSvcType SvcType = new TSvcType(296);

		public FixedIncomeLimitsSvc() : base(SvcType) { }
		public FixedIncomeLimitsSvc(TScalar<int> rq, Action<FixedIncomeLimitsSvc>? onChanged = null, Action<FixedIncomeLimitsSvc>? onInfo = null) : base(SvcType, rq, onChanged, onInfo) { }
	}
}
