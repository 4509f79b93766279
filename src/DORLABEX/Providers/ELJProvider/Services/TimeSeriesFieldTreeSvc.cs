/*
 * Turns a complete time series field list response into a one-category field tree, for both the
 * streaming service and the snapshot service. Each service overrides GetValue to call the shared
 * TimeSeriesFieldTreeCommonSvc, so both return the same tree for the same response.
 */
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
	internal class TimeSeriesFieldTreeSvc : Service
	{
		internal TimeSeriesFieldTreeSvc(CompleteTimeSeriesFieldListRequest fldListRequest, NodeSvcLink service, IClient<IELJConnector> provider) : base(
			fldListRequest, service, provider)
		{

		}

		protected override IFlatObject GetValue(IResponse fields)
		{
			return TimeSeriesFieldTreeCommonSvc.ConstructRecordTreeValue(fields);
		}
	}

	internal class SnapshotTimeSeriesFieldTreeSvc : SnapshotService
	{
		// Overrides parent call, because we need the code for tree build in both Proxy and SnapshotService versions
		protected override IFlatObject GetValue(IResponse fields)
		{
			return TimeSeriesFieldTreeCommonSvc.ConstructRecordTreeValue(fields);
		}

		internal SnapshotTimeSeriesFieldTreeSvc(CompleteTimeSeriesFieldListRequest fldListRequest, NodeSvcLink service, IClient<IELJConnector> provider) : base(
			fldListRequest, service, provider)
		{

		}
	}

	internal static class TimeSeriesFieldTreeCommonSvc
	{
		public static IFlatObject ConstructRecordTreeValue(IResponse timeSeriesFields)
		{
			return SMValueFactory.Instance.ConstructRecordSet<TTimeSeriesFieldTree, TTimeSeriesFieldTreeView>(GetCategories(timeSeriesFields));
		}

		private static IEnumerable<TTimeSeriesFieldTree> GetCategories(IResponse timeSeriesFields)
		{
			// Every field goes into this single fixed category, and no grouping by field kind
			// takes place.
			const string DEFAULT_CATEGORY = "Default Fields";
			TTimeSeriesFieldTree record = SMValueFactory.Instance.ConstructRecord<TTimeSeriesFieldTree>();
			record.Category.Set(DEFAULT_CATEGORY);

			// The response value is read as a flat list of TField records, and only each record's
			// Name is copied into the tree.
			var fields = new TFlatListView<TField, TFieldView>(timeSeriesFields.Value.GetHandle(false));

			record.Fields.AppendRange(fields.AsEnumerable().Select(it => it.Name.Value));

			// The iterator yields exactly one record, so the record set has one row even when the
			// field list is empty. It runs only when enumerated.
			yield return record;
		}
	}
}
