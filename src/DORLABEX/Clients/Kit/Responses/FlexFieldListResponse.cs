/*
 * Builds a flat list of field records from the kit connector's flex fields. Fields are filtered by
 * an optional case-insensitive name prefix, fields named as another info entry's parent are
 * dropped, and the rest are sorted by name and capped by the request count. Each field is then
 * matched case-insensitively to its info entry and turned into a TField record, and the records
 * are gathered into one record set.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Kit.Comparers;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Common.DLValues;

namespace DORLABEX.Clients.Kit.Responses
{
	using DORLABEX.ConnectionManager.Factory.Kit;
	using System.Linq;
	using DORLABEX.Clients.Common.Requests;
	using DORLABEX.Common.DLValues;
	using DalleZo.Avalanche;
	using DalleZo.Avalanche.TimeSeriesSuite;


	public class FlexFieldListResponse : ConnectionlessResponse<FlexFieldListRequest, IKitConnector, TFlatList<TField, TFieldView>>
	{
		internal FlexFieldListResponse(FlexFieldListRequest request, IKitConnector dp) : base(request, dp)
		{
		}

		protected override TFlatList<TField, TFieldView> GetResponseValue()
		{
			var connector = Connector;

			// A null connector gives an empty sequence here, so the result is an empty record set.
			var koreenFlds = connector?.GetFlexFields() ?? Enumerable.Empty<TimeSeriesField>();
			var flexFlds = Request.Prefix == null ? koreenFlds : koreenFlds.Where(it => it.Name.StartsWith(Request.Prefix, StringComparison.OrdinalIgnoreCase));
			// Info entries that the comparer treats as equal are merged into one group, keyed by
			// its first entry, with their ExcSuffixes collected distinct ignoring case.
			var flexInfo = (connector?.GetFlexFieldsInfo() ?? Enumerable.Empty<EvbeRix.ELJFieldInfo>()).GroupBy(it => it, new ELJFieldInfoEqualityComparer() ).Select(info => new {
																													Info = info.Key, ExcSuffixes = info.Select(it => it.ExcSuffixes).Distinct( System.StringComparer.OrdinalIgnoreCase)
																																																}).ToList();
			// A parent name equal to its own entry's name, ignoring case, is skipped, so a field
			// that names itself as parent stays listed.
			var flexInfoParentFlds = flexInfo?.Select(it => it.Info).Where(it => it.ParentName != null && !it.ParentName.Equals(it.Name, StringComparison.OrdinalIgnoreCase)).Select(it => it.ParentName).Distinct() ?? Enumerable.Empty<string>();
			// Left join that keeps only fields with no match: if info entry "B" has parent "A",
			// field "A" is dropped and "B" remains.
			var flexAllFlds = from tsFld in flexFlds
							  join parent in flexInfoParentFlds on tsFld.Name.ToLowerInvariant() equals parent.ToLowerInvariant() into flexParents
							  from parentFld in flexParents.DefaultIfEmpty()
							  where parentFld == null
							  orderby tsFld.Name
							  select tsFld;
			// A negative count means no limit and zero gives an empty list; Take runs after
			// sorting, so the first fields by name are kept.
			var flexFldss = from fld in Request.Count >= 0 ? flexAllFlds.Take(Request.Count) : flexAllFlds
					join info in flexInfo on fld.Name.ToLowerInvariant() equals info.Info.Name.ToLowerInvariant() into infoFlds
					from infoFld in infoFlds.DefaultIfEmpty()
								   select new { Field = fld, Info = infoFld };
			var flexFieldList = flexFldss.Select(fld =>
											{
												var dlField = SMValueFactory.Instance.ConstructRecord<TField>();
												var item = fld.Field;
												var itemInfo = fld.Info?.Info;
												dlField.Name.Set(item.Name);
												dlField.AbbreviatedName.Set(item.Name);
												dlField.UpperName.Set(item.Name?.ToUpper());
												// Falls back to the field's display name when there
												// is no info entry or its caption is null.
												var caption = itemInfo?.Caption ?? item.DisplayName;
												dlField.Caption.Set(caption);
												dlField.AbbreviatedCaption.Set(caption.ToUpper());
												dlField.RtdName.Set(item.Name);
												dlField.UpperRtdName.Set(item.Name.ToUpper());
												var description = itemInfo?.Description ?? item.DisplayName;
												dlField.Description.Set(description);
												dlField.FieldType.Set((FlatType) item.ToFlatStorageID());
												dlField.IsPresentable.Set(true);
												dlField.IsForexConvertible.Set(item.IsForexConvertible);
												dlField.IsUnitConvertible.Set(item.IsForexConvertible);
												dlField.HashCode.Set(item.GetHashCode());
												dlField.ID.Set(item.GetHashCode());
												// Fields without an info entry get an empty parent
												// name and no suffixes.
												dlField.FieldParent.Set(itemInfo?.ParentName ?? string.Empty);
												dlField.Suffix.AppendRange(fld.Info?.ExcSuffixes ?? Enumerable.Empty<string>());
												return dlField;
											});

			return SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(flexFieldList);
		}
	}
}
