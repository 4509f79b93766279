/*
 * Sets up a node service with type code 98, request data typed as XLIPAMinDateParams, and its
 * reply exposed as a TVarView.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;
namespace DORLABEX.Common.Services
{
	public class IPAMinDateService : NodeSvcT<XLIPAMinDateParams, XLIPAMinDateParamsView, TVarView>
	{
		public IPAMinDateService() : base(new TSvcType(98)) {
		}
		/// <summary>
		/// Uses the same type code 98 as the parameterless constructor, so both instances describe
		/// one service.
		/// </summary>
		public IPAMinDateService(XLIPAMinDateParams rqData, Action<INodeSvcT<XLIPAMinDateParamsView, TVarView>> onChanged)
			: base(new TSvcType(98), rqData, onChanged, null) { }
		public override TVarView RpView {
			get {
				// Returns the base's variable view without conversion.
				return base.RpVarView;
			}
		}
	}
}
