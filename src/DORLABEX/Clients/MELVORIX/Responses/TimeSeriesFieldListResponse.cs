/*
 * Lists the time-series fields the connector reports, daily or intraday per the request, as a flat
 * list of field records. Names are filtered by an optional case-insensitive prefix, sorted by name
 * with the default comparer and capped by Count. Each field is then mapped to a TField whose
 * name-like columns mostly reuse Name.
 */
using System.Linq;
using CU.ShMem;
using com.dallezo.jmaf.charts;
using DORLABEX.Base;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common.DLValues;

namespace DORLABEX.Clients.MELVORIX.Responses {
    public class TimeSeriesFieldListResponse :
        Common.Responses.ConnectionlessResponse<TimeSeriesFieldListRequest, IELJConnector, TFlatList<TField, TFieldView>> {
        internal TimeSeriesFieldListResponse(TimeSeriesFieldListRequest request, IELJConnector dp)
            : base(request, dp) {
        }

        protected override TFlatList<TField, TFieldView> GetResponseValue() {
            var connector = Connector;
            
            // A null prefix applies no filter, and an empty prefix matches every name.
            var collection = Request.Prefix != null ? connector
                .GetTimeSeriesFields(Request.IsIntraday)
                .Where(it => it.Name.StartsWith(Request.Prefix, System.StringComparison.OrdinalIgnoreCase))
                : connector.GetTimeSeriesFields(Request.IsIntraday);
            // Count 5 keeps the first five names in sort order, 0 yields an empty list, and any
            // negative count, such as the default -1, keeps them all.
            var limitedCollection = Request.Count >= 0
                ? collection.OrderBy(it => it.Name).Take(Request.Count)
                : collection.OrderBy(it => it.Name);
            return SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(
                limitedCollection.Select(field => {
                    var position = SMValueFactory.Instance.ConstructRecord<TField>();
                    position.Name.Set(field.Name);
                    // AbbreviatedName takes InternalName and Description takes RealInternalName,
                    // while the caption and RTD columns repeat Name.
                    position.AbbreviatedName.Set(field.InternalName);
                    position.UpperName.Set(field.Name?.ToUpper());
                    position.Caption.Set(field.Name);
                    position.AbbreviatedCaption.Set(field.Name.ToUpper());
                    position.RtdName.Set(field.Name);
                    position.UpperRtdName.Set(field.Name.ToUpper());
                    position.Description.Set(field.RealInternalName);
                    position.FieldType.Set((FlatType)field.ToFlatStorageID());
                    position.IsPresentable.Set(true);
                    position.IsForexConvertible.Set(field.CurrencyConvertable);
                    position.IsUnitConvertible.Set(field.UnitConvertable);
                    // Ordinal fills both HashCode and ID.
                    position.HashCode.Set(field.Ordinal);
                    position.ID.Set(field.Ordinal);
                    return position;
                })
            );
        }
    }
}
