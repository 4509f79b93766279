/*
 * Builds the TField record set for the field catalogue, narrowed by the request's prefix and
 * count. Fields come only when the connector's session manager is the concrete
 * DORLABEX.CScreen.SessionManager; any other implementation yields an empty list. Records are
 * filled like the default field list, plus LegCount from LegsNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Clients.CScreen.Responses
{
    using CU.ShMem;
    using DORLABEX.Base;
    using DORLABEX.Clients.Common.Responses;
    using DORLABEX.Clients.CScreen.Requests;
    using DORLABEX.Common.DLValues;
    using DORLABEX.ConnectionManager.Factory.CScreen;
    using DORLABEX.CScreen.Interfaces;

    public class CScreenFieldListResponse : ConnectionlessResponse<CScreenFieldListRequest, ICScreenConnector, TFlatList<TField, TFieldView>>
    {
        #region Construction and Destruction

        internal CScreenFieldListResponse(CScreenFieldListRequest request, ICScreenConnector dp) : base(request, dp)
        {
        }

        #endregion

        #region Response  Implementation

        protected override TFlatList<TField, TFieldView>? GetResponseValue()
        {
            // The prefix test is ordinal and case-insensitive; for example prefix "del" keeps
            // Delta and DeltaAdj but drops Vega, and an empty prefix keeps everything.
            IEnumerable<ICSField> fields = Connector.GetSessionManager() is DORLABEX.CScreen.SessionManager sessionManager ? (
                Request.Prefix != null ? sessionManager.GetFields().Where(it => it.Name.StartsWith(Request.Prefix, StringComparison.OrdinalIgnoreCase)) :
                                               sessionManager.GetFields()
                        ) :
                                                Enumerable.Empty<ICSField>();

            // Sorting happens before Take, so Count picks the first names alphabetically: Delta,
            // DeltaAdj and Gamma with Count 2 give Delta and DeltaAdj; Count 0 gives an empty set
            // and any negative count keeps all.
            var sortedFields = Request.Count < 0 ? fields.OrderBy(it => it.Name) : fields.OrderBy(it => it.Name).Take(Request.Count);
            // Throws NullReferenceException when the factory result is not the expected list type.
            if (SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(sortedFields.Select(field =>
            {
                var record = SMValueFactory.Instance.ConstructRecord<TField>();
                record.Name.Set(field.Name);
                record.AbbreviatedName.Set(field.Name);
                record.UpperName.Set(field.Name?.ToUpper());
                record.Caption.Set(field.DisplayName);
                record.AbbreviatedCaption.Set(field.DisplayName.ToUpper());
                record.RtdName.Set(field.Name);
                record.UpperRtdName.Set(field.Name.ToUpper());
                record.Description.Set(field.Name);
                record.FieldType.Set((FlatType)field.ToFlatStorageID());
                record.IsPresentable.Set(field.IsPresentable);
                record.ID.Set(field.FieldID);
                record.LegCount.Set(field.LegsNo);

                return record;
            })) is not TFlatList<TField, TFieldView> retValue)
                throw new NullReferenceException();

            return retValue;
        }

        #endregion
    }
}
