/*
 * Builds a flat record list describing the time-series fields a kit connector offers, enriched
 * with the connector's flex-field metadata. Time-series fields are filtered by an optional name
 * prefix, and any field whose name matches a flex parent name is dropped. The rest are sorted by
 * name, capped by the request count, and left-joined to grouped flex info. Each result then
 * becomes a TField record.
 */
#region Using Directives

using CU.ShMem;

using DORLABEX.Base;
using DORLABEX.Common.DLValues;

using DalleZo.Avalanche.TimeSeriesSuite;

using System;
using System.Linq;

using DORLABEX.ConnectionManager.Factory.Kit;

using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Clients.Kit.Comparers;

using EvbeRix;
#endregion

namespace DORLABEX.Clients.Kit.Responses
{
	public class TimeSeriesFieldListResponse : ConnectionlessResponse<TimeSeriesFieldListRequest, IKitConnector, TFlatList<TField, TFieldView>>
	{
		#region .ctor
		internal TimeSeriesFieldListResponse(TimeSeriesFieldListRequest request, IKitConnector dp) : base(request, dp)
		{

		}
		#endregion .ctor

		#region Base Override
		protected override TFlatList<TField, TFieldView> GetResponseValue()
		{
			var kitConnector = this.Connector;

			// A null Prefix keeps every field, and a prefix is matched case-insensitively. A
			// missing connector gives an empty sequence rather than null.
			var tsFields = 
				Request.Prefix == null
				? kitConnector?.GetTimeSeriesFields(Request.IsIntraday) ?? Enumerable.Empty<TimeSeriesField>()
				: kitConnector?.GetTimeSeriesFields(Request.IsIntraday)?.Where(it => it.Name.StartsWith(Request.Prefix, StringComparison.OrdinalIgnoreCase)) ?? Enumerable.Empty<TimeSeriesField>();

			// Infos that ELJFieldInfoEqualityComparer treats as equal collapse into one entry. Its
			// Key is the group's first info, and its suffixes are the case-insensitive distinct
			// union of the group's suffixes.
			var elJFlexFields =
				(kitConnector?.GetFlexFieldsInfo() ?? Enumerable.Empty<EvbeRix.ELJFieldInfo>())
									?.GroupBy(it => it, new ELJFieldInfoEqualityComparer())
									?.Select(info => new
									{
										Info = info.Key,
										ExcSuffixes = info.Select(it => it.ExcSuffixes).Distinct(System.StringComparer.OrdinalIgnoreCase),
									})
									?.ToList();

			// Entries whose ParentName equals their own Name are skipped, so a field that names
			// itself as parent is not hidden below.
			var parents = elJFlexFields
								?.Select(it => it.Info)
								?.Where(it => it.ParentName != null && !it.ParentName.Equals(it.Name, StringComparison.OrdinalIgnoreCase))
								?.Select(it => it.ParentName)
								?.Distinct() ?? Enumerable.Empty<string>();

			// This is a left anti-join on lower-cased names: only time-series fields with no
			// matching parent survive.
			var nonParentFields =
									tsFields
										.GroupJoin(parents, tsFld => tsFld.Name.ToLowerInvariant(), parent => parent.ToLowerInvariant(), (tsFld, flexParents) => new
										{
											tsFld,
											flexParents,
										})
										.SelectMany(e => e.flexParents.DefaultIfEmpty(),
											(e, parentFld) => new
											{
												e,
												parentFld,
											})
										.Where(e => e.parentFld == null)
										.OrderBy(e => e.e.tsFld.Name)
										.Select(e => e.e.tsFld);

			// A negative Count means no limit, and zero yields an empty list. Take runs before the
			// flex join, so one field matching several flex groups can still produce more than
			// Count records.
			var constructedFields =
									(Request.Count >= 0
											? nonParentFields.Take(Request.Count)
											: nonParentFields
										)
										.GroupJoin(elJFlexFields, tsFld => tsFld.Name.ToLowerInvariant(), flex => flex.Info.Name.ToLowerInvariant(), (tsFld, flexFlds) => new
										{
											tsFld,
											flexFlds,
										})
										.SelectMany(e => e.flexFlds.DefaultIfEmpty(),
											(e, flexFld) => new
											{
												TSFld = e.tsFld,
												FlexFld = flexFld,
											});

			var result = SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(constructedFields.Select(field =>
			{
				var tsFld = field.TSFld;
				var info = field.FlexFld?.Info;

				var newField = SMValueFactory.Instance.ConstructRecord<TField>();
				newField.Name.Set(tsFld.Name);
				newField.AbbreviatedName.Set(tsFld.Name);
				newField.UpperName.Set(tsFld.Name?.ToUpper());

				// Flex caption and description fall back to the time-series DisplayName when no
				// flex info joined.
				var infoCaption = info?.Caption ?? tsFld.DisplayName;
				newField.Caption.Set(infoCaption);
				newField.AbbreviatedCaption.Set(infoCaption.ToUpper());

				newField.RtdName.Set(tsFld.Name);
				newField.UpperRtdName.Set(tsFld.Name.ToUpper());

				var infoDescription = info?.Description ?? tsFld.DisplayName;
				newField.Description.Set(infoDescription);

				newField.FieldType.Set((FlatType)tsFld.ToFlatStorageID());
				newField.IsPresentable.Set(true);

				var forexType = tsFld.IsForexConvertible;
				newField.IsForexConvertible.Set(forexType);
				// Unit convertibility simply mirrors the forex flag.
				newField.IsUnitConvertible.Set(forexType);

				// HashCode and ID share the same value from GetHashCode.
				newField.HashCode.Set(tsFld.GetHashCode());
				newField.ID.Set(tsFld.GetHashCode());

				newField.FieldParent.Set(info?.ParentName ?? string.Empty);
				newField.Suffix.AppendRange(field.FlexFld?.ExcSuffixes ?? Enumerable.Empty<string>());

				return newField;
			}));

			return result;
		}
		#endregion Base Override
	}
}
