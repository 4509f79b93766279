/*
 * Returns the session manager's default fields as a TField record set sorted by Name. Each record
 * copies Name into the name, abbreviated name, RTD name and description slots, upper-cases it for
 * the upper-case slots, takes the caption from DisplayName and maps the field type through
 * ToFlatStorageID.
 */
using System;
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

    public class CScreenDefaultFieldListResponse : ConnectionlessResponse<CScreenDefaultFieldListRequest, ICScreenConnector, TFlatList<TField, TFieldView>>
    {
        #region Construction and Destruction

        internal CScreenDefaultFieldListResponse(CScreenDefaultFieldListRequest request, ICScreenConnector dp) : base(request, dp)
        {
        }

        #endregion

        #region Response  Implementation

        protected override TFlatList<TField, TFieldView>? GetResponseValue()
        {
            var sortedFields = Connector.GetSessionManager().GetDefaultFields().OrderBy(it => it.Name);
            // Select is lazy, so records are built while ConstructRecordSet enumerates; if the
            // result is not a TFlatList of TField, a NullReferenceException is thrown instead of
            // returning null.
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
                // The byte from ToFlatStorageID is cast directly to FlatType without validation.
                record.FieldType.Set((FlatType)field.ToFlatStorageID());
                record.IsPresentable.Set(field.IsPresentable);
                record.ID.Set(field.FieldID);

                return record;
            })) is not TFlatList<TField, TFieldView> retValue)
                throw new NullReferenceException();

            return retValue;
        }

        #endregion
    }
}
