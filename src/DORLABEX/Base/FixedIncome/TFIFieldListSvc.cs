/*
 * Defines the fixed-income field list service. The client class sends XLFIFieldListParams and
 * reads the reply as a TQuoteFieldListView. It exposes a shared instance whose request has
 * IsSnapshot set to false, and it hands out listeners bound to that instance.
 * FIFieldListSvcLinkBase is the provider side: it is built from a NodeSvcLink under a fixed link
 * name, with the matching request view and a TQuoteFieldList reply type.
 */
using System;
using CU.ShMem;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.ProviderKit;
using CU.Core;

namespace DORLABEX.Base.FixedIncome
{
	public class FIFieldListSvc : NodeSvcTT<FIFieldListSvc, XLFIFieldListParams, XLFIFieldListParamsView, TQuoteFieldListView, TFlatNullView>
	{
		#region static
		public static readonly TSvcType SvcType = new TSvcType((ushort)ESvcTypeID.FIFieldList);

		public FIFieldListSvc() : base(SvcType) { }
		public FIFieldListSvc(XLFIFieldListParams rq, Action<FIFieldListSvc> onChanged = null, Action<FIFieldListSvc> onInfo = null)
		: base(SvcType, rq, onChanged, onInfo) { }
		#endregion

		#region shared
		public static FIFieldListSvc Shared { get { return ThreadSingleton<FIFieldListSvc>.Get(sharedConstuctor); } }
		/// <summary>
		/// IsSnapshot is set to false before the request reaches the constructor, and the request
		/// is disposed when the using block ends.
		/// </summary>
		private static FIFieldListSvc sharedConstuctor()
		{ using (var rq = new XLFIFieldListParams()) { rq.IsSnapshot.Value = false; return new FIFieldListSvc(rq); } }
		#endregion // shared

		#region listener
		public class TListener : NodeSvcListener<FIFieldListSvc>
		{ public TListener(Action<FIFieldListSvc> onChanged = null) : base(FIFieldListSvc.Shared, onChanged) { } }

		/// <summary>
		/// Each listener observes Shared, not a service of its own.
		/// </summary>
		public static TListener GetListener(Action<FIFieldListSvc> onChanged = null) { return new TListener(onChanged); }
		#endregion //listener
	} // FIFieldListSvc

	/// <summary>
	/// provider link base
	/// </summary>
	public class FIFieldListSvcLinkBase : TProviderLinkBase<XLFIFieldListParamsView, TQuoteFieldList, TFlatNull>
	{
		#region SvcLink factory
		public const string SvcLinkName = "FIFieldListSvcLink";
		#endregion

		#region construction
		protected FIFieldListSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
		#endregion
	}//FIFieldListSvcLink
}
