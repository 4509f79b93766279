/*
 * Pairs four services with stored default parameters: read, create, delete and an existence check.
 * Each class only fixes its service type code and generic types. Read uses the shared
 * XLReadFileView with a variant-record response, and the others answer through an Int32 scalar
 * view.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using CU.ShMem;
	using DORLABEX.Base;

	/// <summary>
	/// Takes XLReadDefaultParams as its request but XLReadFileView as the request view, the same
	/// view type the screen-field list reads use.
	/// </summary>
	public class ReadDefaultParamsService : NodeSvcT<XLReadDefaultParams,
			 XLReadFileView,
			 TVarRecordView> // Response Type is "TVarRecord"
	{
		public ReadDefaultParamsService() : base(new TSvcType(BsType.XLReadDefaultParams))
		{ }

		public ReadDefaultParamsService(XLReadDefaultParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLReadDefaultParams), rqData, onChanged, null)
		{ }
	}

	public class CreateDefaultParamsService : NodeSvcT<XLCreateDefaultParams,
			 XLCreateFileView,
			 TScalarView<Int32>> // Response Type is "null"
	{
		public CreateDefaultParamsService() : base(new TSvcType(BsType.XLCreateDefaultParams))
		{ }

		public CreateDefaultParamsService(XLCreateDefaultParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLCreateDefaultParams), rqData, onChanged, null)
		{ }
	}

	public class DeleteDefaultParamsService : NodeSvcT<XLDeleteDefaultParams,
			 XLDeleteFileView,
			 TScalarView<Int32>> // Response Type is "null"
	{
		public DeleteDefaultParamsService() : base(new TSvcType(BsType.XLDeleteDefaultParams))
		{ }

		public DeleteDefaultParamsService(XLDeleteDefaultParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLDeleteDefaultParams), rqData, onChanged, null)
		{ }
	}

	/// <summary>
	/// Create and delete return nothing, but this existence check returns its answer in the Int32
	/// scalar view that all three share.
	/// </summary>
	public class ExistsDefaultParamsService : NodeSvcT<XLExistsDefaultParams,
			 XLExistsFileView,
			 TScalarView<Int32>> // Response Type is "TScalar"
	{
		public ExistsDefaultParamsService() : base(new TSvcType(BsType.XLExistsDefaultParams))
		{ }

		public ExistsDefaultParamsService(XLExistsDefaultParams rqData, Action<INodeSvcT<XLExistsFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLExistsDefaultParams), rqData, onChanged, null)
		{ }
	}
}
