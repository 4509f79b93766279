/*
 * Client-side handle for service type 292, which takes a list of identifier strings and replies
 * with an array of EIdentifierType values. Identifiers are read from the request once and cached,
 * while IdentifierTypes reads the reply again on each access.
 */
namespace DORLABEX.Base.FixedIncome {
	using System;
	using CU.ShMem;
	using DORLABEX.Base.Enums;

	public class IdentifierTypeSvc : NodeSvcTT<IdentifierTypeSvc, XLIdentifierTypeParams, XLIdentifierTypeParamsView, TFlatArrayView<EIdentifierType, EIdentifierType, EIdentifierType>, TFlatNullView> {
		public static readonly TSvcType SvcType = new TSvcType(292);

		public static IdentifierTypeSvc Construct(string[] identifiers, Action<IdentifierTypeSvc>? onChanged = null, Action<IdentifierTypeSvc>? onInfo = null) {
			// The using declaration disposes rq as Construct returns, right after the service
			// constructor has used it.
			using var rq = XLIdentifierTypeParams.Construct(identifiers);
			return new IdentifierTypeSvc(rq, onChanged, onInfo);
		}

		public IdentifierTypeSvc() : base(SvcType) { }
		public IdentifierTypeSvc(XLIdentifierTypeParams rq, Action<IdentifierTypeSvc>? onChanged = null, Action<IdentifierTypeSvc>? onInfo = null) : base(SvcType, rq, onChanged, onInfo) { }

		public string[] Identifiers => getIdentifiers();

		string[]? myIdentifiers;

		string[] getIdentifiers() {
			if (myIdentifiers is null) {
				myIdentifiers = RqView.IdentifierList.GetStringArray();
			}
			return myIdentifiers;
		}

		public EIdentifierType[] IdentifierTypes => RpView.GetArray();
	}
}
