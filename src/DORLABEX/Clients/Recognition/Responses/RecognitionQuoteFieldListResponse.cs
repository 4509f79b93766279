/*
 * Builds a list of field descriptors for the connector's quote fields, computed once with no live
 * updates. Fields are filtered by name prefix, sorted by name, optionally cut to a count, and each
 * is copied into a new TField record.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Data;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Clients.Recognition.Responses {
    public class RecognitionQuoteFieldListResponse : ConnectionlessResponse<RecognitionQuoteFieldListRequest, IRecognitionConnector, TFlatList<TField, TFieldView>> {
        internal RecognitionQuoteFieldListResponse(RecognitionQuoteFieldListRequest request, IRecognitionConnector dp) : base(request, dp) { }
        protected override TFlatList<TField, TFieldView> GetResponseValue() {
            IRecognitionConnector dp = Connector;
            // The prefix test ignores case, and a null prefix keeps every field. For example,
            // prefix "bi" keeps Bid and BidSize but not Ask.
            IEnumerable<RecognitionRecordField> fields = Request.Prefix != null ?
                    dp.GetQuoteFields().Where(it => it.Name.StartsWith(Request.Prefix, global::System.StringComparison.OrdinalIgnoreCase))
                        : dp.GetQuoteFields();

            // A negative Count returns all fields; zero or more takes that many after sorting, so
            // Count 1 over Bid and BidSize gives only Bid.
            IEnumerable<RecognitionRecordField> resultVallariaFields = Request.Count < 0
                ? fields.OrderBy(it => it.Name)
                : fields.OrderBy(it => it.Name).Take(Request.Count);

            IEnumerable<TField> resultFields = resultVallariaFields.Select(field => {
                TField dlField = SMValueFactory.Instance.ConstructRecord<TField>();
                dlField.Name.Set(field.Name);
                dlField.AbbreviatedName.Set(field.AbbreviatedName);
                // The upper names and the abbreviated caption tolerate nulls.
                dlField.UpperName.Set(field.Name?.ToUpper());
                dlField.Caption.Set(field.Name);
                dlField.AbbreviatedCaption.Set(field.AbbreviatedName?.ToUpper());
                dlField.RtdName.Set(field.Name);
                dlField.UpperRtdName.Set(field.Name?.ToUpper());

                dlField.Description.Set(field.Name);

                // The flat type comes from the field's system type through the ToFlatStorageID
                // extension, and hidden fields are marked not presentable.
                dlField.FieldType.Set((FlatType)field.ToFlatStorageID());
                dlField.IsPresentable.Set(!field.IsHidden);

                return dlField;
            });

            return SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(resultFields);
        }

    }
}
