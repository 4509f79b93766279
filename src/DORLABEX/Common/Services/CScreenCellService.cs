namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	/// <summary>
	/// Requests a stock-screen cell, whose reply is a variant array rather than a typed record;
	/// onChanged receives the typed request view with the variant reply.
	/// </summary>
	public class CScreenCellService : NodeSvcT<XLCScreenCellParams,
			 XLCScreenCellParamsView,
			 TVarView> // Response Type is "varArray"
	{
		public CScreenCellService() : base(new TSvcType(BsType.XLCScreenCell))
		{ }

		public CScreenCellService(XLCScreenCellParams rqData, Action<INodeSvcT<XLCScreenCellParamsView, TVarView>> onChanged)
		: base(new TSvcType(BsType.XLCScreenCell), rqData, onChanged, null)
		{ }

		/// <summary>
		/// The reply is exposed through the base variant view instead of a typed view built from
		/// the reply.
		/// </summary>
		public override TVarView RpView => RpVarView; // Must be public because of the base class
	}
}
