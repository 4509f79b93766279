/*
 * Defines the fixed-income field tree service. The client class sends XLFIFieldTreeParams and
 * reads the reply as a TQuoteFieldTreeView. It exposes a shared instance whose request has
 * IsSnapshot set to false, and it hands out listeners bound to that instance.
 * FIFieldTreeSvcLinkBase is the provider side: it is built from a NodeSvcLink under a fixed link
 * name, with the matching request view and a TQuoteFieldTree reply type.
 */
using System;
using CU.ShMem;
using CU.Core;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.FixedIncome
{
	public class FIFieldTreeSvc : NodeSvcTT<FIFieldTreeSvc, XLFIFieldTreeParams, XLFIFieldTreeParamsView, TQuoteFieldTreeView, TFlatNullView>
	{
		#region static
		public static readonly TSvcType SvcType = new TSvcType((ushort)ESvcTypeID.FIFieldTree);

		public FIFieldTreeSvc() : base(SvcType) { }
		public FIFieldTreeSvc(XLFIFieldTreeParams rq, Action<FIFieldTreeSvc> onChanged = null, Action<FIFieldTreeSvc> onInfo = null)
		: base(SvcType, rq, onChanged, onInfo) { }
		#endregion

		#region shared
		public static FIFieldTreeSvc Shared { get { return ThreadSingleton<FIFieldTreeSvc>.Get(sharedConstuctor); } }
		/// <summary>
		/// IsSnapshot is set to false before the request reaches the constructor, and the request
		/// is disposed when the using block ends.
		/// </summary>
		private static FIFieldTreeSvc sharedConstuctor()
		{ using (var rq = new XLFIFieldTreeParams()) { rq.IsSnapshot.Value = false; return new FIFieldTreeSvc(rq); } }
		#endregion // shared

		#region listener
		public class TListener : NodeSvcListener<FIFieldTreeSvc>
		{ public TListener(Action<FIFieldTreeSvc> onChanged = null) : base(FIFieldTreeSvc.Shared, onChanged) { } }

		/// <summary>
		/// Each listener observes Shared, not a service of its own.
		/// </summary>
		public static TListener GetListener(Action<FIFieldTreeSvc> onChanged = null) { return new TListener(onChanged); }
		#endregion //listener
	} // FIFieldTreeSvc

	/// <summary>
	/// provider link base
	/// </summary>
	public class FIFieldTreeSvcLinkBase : TProviderLinkBase<XLFIFieldTreeParamsView, TQuoteFieldTree, TFlatNull>
	{
		#region SvcLink factory
		public const string SvcLinkName = "FIFieldTreeSvcLink";
		#endregion

		#region construction
		protected FIFieldTreeSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
		#endregion
	}//FIFieldTreeSvcLink
}//DORLABEX.Base.FixedIncome
