/*
 * Builds a field-list record set from the connector's time-series fields. It uses the same prefix
 * filter, name sort and Count cap as the active-field list, then copies each field into a TField
 * record.
 */
using System;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.ELJ;
using com.dallezo.jmaf.charts;
using DORLABEX.Clients.MELVORIX.Requests;

namespace DORLABEX.Clients.MELVORIX.Responses
{
	public class CompleteTimeSeriesFieldListResponse : ConnectionlessResponse<CompleteTimeSeriesFieldListRequest, IELJConnector, TFlatList<TField, TFieldView>>
	{
		internal CompleteTimeSeriesFieldListResponse(CompleteTimeSeriesFieldListRequest request, IELJConnector dp)
			: base(request, dp)
		{ }

		protected override TFlatList<TField, TFieldView> GetResponseValue()
		{
			var connector = Connector;
			var fields = Request.Prefix != null
				? connector.GetAllTimeSeriesFields().Where(it => it.Name.StartsWith(Request.Prefix, StringComparison.OrdinalIgnoreCase))
				: connector.GetAllTimeSeriesFields();

			// Count below zero returns all matches; Count 3 returns the first three names in
			// sorted order.
			var sortedFields = (Request.Count < 0)
				? from it in fields orderby it.Name select it
				: (from it in fields orderby it.Name select it).Take(Request.Count);

			return SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(
				from field in sortedFields
				select ToRecord(field));
		}

		/// <summary>
		/// Caption and the upper-cased captions all reuse Name. AbbreviatedName takes InternalName
		/// and Description takes RealInternalName. Both HashCode and ID take the Ordinal, so they
		/// are always equal here.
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
