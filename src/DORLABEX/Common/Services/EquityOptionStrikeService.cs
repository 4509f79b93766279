/*
 * Ties the equity option strike request to its service type code. The strike comes back as a
 * Double scalar, the only floating-point response among these services.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	public class EquityOptionStrikeService : NodeSvcT<XLEquityOptionStrikeParams,
			 XLEquityOptionStrikeParamsView,
			 TScalarView<Double>> // Response Type is "TScalar"
	{
		public EquityOptionStrikeService() : base(new TSvcType(BsType.XLEquityOptionStrike))
		{ }

		public EquityOptionStrikeService(XLEquityOptionStrikeParams rqData, Action<INodeSvcT<XLEquityOptionStrikeParamsView, TScalarView<Double>>> onChanged)
		: base(new TSvcType(BsType.XLEquityOptionStrike), rqData, onChanged, null)
		{ }
	}
}
