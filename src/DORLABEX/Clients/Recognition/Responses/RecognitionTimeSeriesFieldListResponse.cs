/*
 * Answers a time-series field list request. It reads every time-series field from the connector,
 * keeps those whose names start with the prefix, sorts them by name and trims the result to the
 * count. Each remaining field is mapped into a TField record of the returned flat list.
 */
using System;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Common.DLValues;
using DORLABEX.Common;
using DORLABEX.Recognition.TimeSeries;

namespace DORLABEX.Clients.Recognition.Responses
{
    public class RecognitionTimeSeriesFieldListResponse : ConnectionlessResponse<RecognitionTimeSeriesFieldListRequest, IRecognitionConnector, TFlatList<TField, TFieldView>>
    {
        internal RecognitionTimeSeriesFieldListResponse(RecognitionTimeSeriesFieldListRequest request, IRecognitionConnector dp) : base(request, dp)
        {
        }

        protected override TFlatList<TField, TFieldView> GetResponseValue()
        {
            var connector = Connector;

            // The prefix match ignores case, and a null prefix keeps every field.
            var unfiltered = Request.Prefix != null ? connector.GetTimeSeriesFields().Where(it => it.Name.StartsWith(Request.Prefix, StringComparison.OrdinalIgnoreCase)) : connector.GetTimeSeriesFields();

            // A negative count such as the default -1 keeps everything. Otherwise the first Count
            // by name are kept, so prefix "cl" with count 2 over Close, Clock and Clear yields
            // Clear and Clock.
            var items = Request.Count >= 0 ? unfiltered.OrderBy(it => it.Name)
                                                       .Take(Request.Count) : unfiltered.OrderBy(it => it.Name);

            return SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(items.Select(field =>
            {
                var item = SMValueFactory.Instance.ConstructRecord<TField>();

                item.Name.Set(field.Name);
                item.AbbreviatedName.Set(field.AbbreviatedName);
                // Name fills the name, caption and RTD columns, with upper-case copies for the
                // upper variants. Description comes from DisplayName, and IsPresentable is the
                // inverse of IsHidden.
                item.UpperName.Set(field.Name?.ToUpper());
                item.Caption.Set(field.Name);
                item.AbbreviatedCaption.Set(field.Name.ToUpper());
                item.RtdName.Set(field.Name);
                item.UpperRtdName.Set(field.Name.ToUpper());
                item.Description.Set(field.DisplayName);
                item.FieldType.Set((FlatType)field.ToFlatStorageID());
                item.IsPresentable.Set(!field.IsHidden);
                item.IsForexConvertible.Set(field.IsForexConvertible);

                return item;
            }));
        }
    }
}
