/*
 * Provides read, create, delete and existence services for stored defaults, plus an extension that
 * turns a read result into an ordered list of names. The read service returns a variant record
 * whose names and Int64 values line up by index, and GetDefaultNames sorts the names by those
 * values.
 */
namespace DORLABEX.Common.Services
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using CU.ShMem;
	using DORLABEX.Base;

	public class ReadDefaultService : NodeSvcT<XLReadDefault,
			 XLReadFileView,
			 TVarRecordView> // Response Type is "TVarRecord"
	{
		public ReadDefaultService() : base(new TSvcType(BsType.XLReadDefault))
		{ }

		public ReadDefaultService(XLReadDefault rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
		: base(new TSvcType(BsType.XLReadDefault), rqData, onChanged, null)
		{ }
	}

	public static class ReadDefaultServiceExtensions
	{
		/// <summary>
		/// Returns the names in ascending order of the Int64 value stored at the same index.
		/// Because OrderBy is stable, equal values keep the order of the names array. Example:
		/// names alpha, beta, gamma with values 2, 0, 1 give beta, gamma, alpha.
		/// </summary>
		public static IEnumerable<String> GetDefaultNames(this TVarRecordView varRecordView)
		{
			TSortedStringArrayView names = varRecordView.Names;
			TVarArrayView          values = varRecordView.Values;

			// A null view on either side yields an empty sequence instead of failing. Otherwise
			// the query is deferred, so the views are read only when the caller enumerates, and
			// Values must hold an entry at every index of Names.
			return (names.IsNull || values.IsNull) ? Enumerable.Empty<String>()
			                                       : Enumerable.Range(0, (Int32)names.Count)
			                                                   .Select(index => new
		                                                                               {
			                                                                               Name  = names.GetStringAt((UInt32)index),
			                                                                               Value = values.GetScalarAt<Int64>((UInt32)index)
		                                                                               })
			                                                   .OrderBy(it => it.Value)
			                                                   .Select(it => it.Name);
		}
	}

	public class CreateDefaultService : NodeSvcT<XLCreateDefault,
			 XLCreateFileView,
			 TScalarView<Int32>> // Response Type is "null"
	{
		public CreateDefaultService() : base(new TSvcType(BsType.XLCreateDefault))
		{ }

		public CreateDefaultService(XLCreateDefault rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLCreateDefault), rqData, onChanged, null)
		{ }
	}

	public class DeleteDefaultService : NodeSvcT<XLDeleteDefault,
			 XLDeleteFileView,
			 TScalarView<Int32>> // Response Type is "null"
	{
		public DeleteDefaultService() : base(new TSvcType(BsType.XLDeleteDefault))
		{ }

		public DeleteDefaultService(XLDeleteDefault rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLDeleteDefault), rqData, onChanged, null)
		{ }
	}

	public class ExistsDefaultService : NodeSvcT<XLExistsDefault,
			 XLExistsFileView,
			 TScalarView<Int32>> // Response Type is "TScalar"
	{
		public ExistsDefaultService() : base(new TSvcType(BsType.XLExistsDefault))
		{ }

		public ExistsDefaultService(XLExistsDefault rqData, Action<INodeSvcT<XLExistsFileView, TScalarView<Int32>>> onChanged)
		: base(new TSvcType(BsType.XLExistsDefault), rqData, onChanged, null)
		{ }
	}
}
