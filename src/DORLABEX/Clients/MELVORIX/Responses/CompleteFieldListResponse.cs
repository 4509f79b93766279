/*
 * Builds a field-list record set from the connector's active fields. A name-prefix filter is
 * applied if given, the fields are sorted by name, the list is optionally capped at Request.Count,
 * and each field is copied into a TField record.
 */
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using com.dallezo.jmaf.tuple;

namespace DORLABEX.Clients.MELVORIX.Responses
{
	public class CompleteFieldListResponse : ConnectionlessResponse<CompleteFieldListRequest, IELJConnector, TFlatList<TField, TFieldView>>
	{
		internal CompleteFieldListResponse(CompleteFieldListRequest request, IELJConnector dp)
			: base(request, dp)
		{ }

		protected override TFlatList<TField, TFieldView> GetResponseValue()
		{
			var connector = Connector;
			// A null Prefix keeps every field; otherwise a name must start with the prefix,
			// ignoring case.
			var fields = Request.Prefix != null
				? connector.GetAllFields().Where(it => it.Name.StartsWith(Request.Prefix, System.StringComparison.OrdinalIgnoreCase))
				: connector.GetAllFields();

			// A negative Count means no limit. Otherwise the first Count names in sorted order are
			// kept, so Count 5 over 12 fields returns 5, and Count 0 returns an empty list.
			var sortedFields = (Request.Count < 0)
				? from it in fields orderby it.Name select it
				: (from it in fields orderby it.Name select it).Take(Request.Count);

			return SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(
				from field in sortedFields
				select ToRecord(field));
		}

		/// <summary>
		/// HashCode takes the field's LRTCode while ID takes its Ordinal. FieldType comes from the
		/// Extensions mapping, cast to FlatType.
		/// </summary>
		private static TField ToRecord(ActiveField field)
		{
			var record = SMValueFactory.Instance.ConstructRecord<TField>();
			record.Name.Set(field.Name);
			record.AbbreviatedName.Set(field.AbbreviatedName);
			record.UpperName.Set(field.Name?.ToUpper());
			record.Caption.Set(field.DisplayName);
			record.AbbreviatedCaption.Set(field.DisplayName.ToUpper());
			record.RtdName.Set(field.Name);
			record.UpperRtdName.Set(field.Name.ToUpper());
			record.Description.Set(field.Description);
			record.FieldType.Set((FlatType)field.ToFlatStorageID());
			record.IsPresentable.Set(true);
			record.IsForexConvertible.Set(field.CurrencyConvertable);
			record.IsUnitConvertible.Set(field.UnitConvertable);
			record.HashCode.Set(field.LRTCode);
			record.ID.Set(field.Ordinal);
			return record;
		}
	}
}
