/*
 * Builds a record set that describes the session's fields, optionally filtered by a
 * case-insensitive name prefix, sorted by name and cut to the requested count. Each field is
 * copied into a TField record whose name, caption, description, type and presentable columns are
 * filled from that field.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.IPA;
using DORLABEX.IPA.Interfaces;
using System;
using System.Linq;

namespace DORLABEX.Clients.IPA.Responses
{
  public class IPAFieldListResponse : ConnectionlessResponse<Requests.IPAFieldListRequest, IIPAConnector, TFlatList<TField, TFieldView>>
  {
    internal IPAFieldListResponse(Requests.IPAFieldListRequest request, IIPAConnector dp) : base(request, dp)
    { }

    protected override TFlatList<TField, TFieldView> GetResponseValue()
    {
      var sessionManager  = Connector.GetSessionManager();
      // Without a session manager the source is empty, so no records are produced rather than an
      // error.
      var fieldListSource = sessionManager == null ? Enumerable.Empty<IIPAField>() : (Request.Prefix == null ? sessionManager.GetFields() : sessionManager.GetFields().Where(it => it.Name.StartsWith(Request.Prefix, StringComparison.OrdinalIgnoreCase)));
      // Sorting happens before Take, so a Count of 3 keeps the three alphabetically first names.
      var fieldList       = Request.Count < 0 ? fieldListSource.OrderBy(it => it.Name) : fieldListSource.OrderBy(it => it.Name).Take(Request.Count);
      
      return SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(fieldList.Select(field =>
      {
        TField fieldRecord = SMValueFactory.Instance.ConstructRecord<TField>();

        fieldRecord.Name.Set(field.Name);
        fieldRecord.AbbreviatedName.Set(field.Name);
        fieldRecord.UpperName.Set(field.Name?.ToUpper());
        fieldRecord.Caption.Set(field.Description);
        fieldRecord.AbbreviatedCaption.Set(field.Name.ToUpper());
        fieldRecord.RtdName.Set(field.Name);
        fieldRecord.UpperRtdName.Set(field.Name.ToUpper());
        fieldRecord.Description.Set(field.Description);
        // The byte storage ID is widened to uint before it is cast to FlatType.
        fieldRecord.FieldType.Set((FlatType)(uint)field.ToFlatStorageID());
        fieldRecord.IsPresentable.Set(field.Presentable);

        return fieldRecord;
      }));
    }
  }
}
