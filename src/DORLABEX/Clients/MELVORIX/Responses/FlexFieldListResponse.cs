/*
 * Builds a field-list record set from the connector's flex fields. It applies a case-insensitive
 * name-prefix filter, sorts by name and caps at Request.Count, then maps each field to a TField
 * the same way as the time-series list.
 */
using System;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Core;
using com.dallezo.jmaf.charts;

namespace DORLABEX.Clients.MELVORIX.Responses
{
	public class FlexFieldListResponse : ConnectionlessResponse<FlexFieldListRequest, IELJConnector, TFlatList<TField, TFieldView>>
	{
		internal FlexFieldListResponse(FlexFieldListRequest request, IELJConnector dp)
			: base(request, dp)
		{ }

		protected override TFlatList<TField, TFieldView> GetResponseValue()
		{
			var connector = Connector;
			var fields = Request.Prefix != null
				? connector.GetFlexFields().Where(it => it.Name.StartsWith(Request.Prefix, StringComparison.OrdinalIgnoreCase))
				: connector.GetFlexFields();

			// A negative Count means all matching fields; any other Count limits the sorted list
			// to that many.
			var sortedFields = (Request.Count < 0)
				? from it in fields orderby it.Name select it
				: (from it in fields orderby it.Name select it).Take(Request.Count);

			return SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(
				from field in sortedFields
				select ToRecord(field));
		}

		/// <summary>
		/// Name fills every name and caption slot. InternalName and RealInternalName fill
		/// AbbreviatedName and Description, and Ordinal serves as both HashCode and ID.
		/// </summary>
		private static TField ToRecord(TimeSeriesField field)
		{
			var record = SMValueFactory.Instance.ConstructRecord<TField>();
			record.Name.Set(field.Name);
			record.AbbreviatedName.Set(field.InternalName);
			record.UpperName.Set(field.Name?.ToUpper());
			record.Caption.Set(field.Name);
			record.AbbreviatedCaption.Set(field.Name.ToUpper());
			record.RtdName.Set(field.Name);
			record.UpperRtdName.Set(field.Name.ToUpper());
			record.Description.Set(field.RealInternalName);
			record.FieldType.Set((FlatType)field.ToFlatStorageID());
			record.IsPresentable.Set(true);
			record.IsForexConvertible.Set(field.CurrencyConvertable);
			record.IsUnitConvertible.Set(field.UnitConvertable);
			record.HashCode.Set(field.Ordinal);
			record.ID.Set(field.Ordinal);
			return record;
		}
	}
}
