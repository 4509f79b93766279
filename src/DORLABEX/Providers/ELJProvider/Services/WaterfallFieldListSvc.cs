/*
 * Publishes, at construction time, a fixed reply with one field record per given field, filled the
 * same way as the auto-suggest reply. Name supplies the name, caption and RTD name plus their
 * upper-case copies. ShortName supplies the abbreviated name and LongName the description. Each
 * record carries the converted field type and is marked presentable.
 */
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class WaterfallFieldListSvc : ProxyService
    {
        internal WaterfallFieldListSvc(NodeSvcLink service, IEnumerable<DORLABEX.Core.IDLField> fields) : base(service)
        {
            SetReply(SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(
                fields.Select(field =>
                {
                    var fieldRecord = SMValueFactory.Instance.ConstructRecord<TField>();
                    fieldRecord.Name.Set(field.Name);
                    fieldRecord.AbbreviatedName.Set(field.ShortName);
                    // UpperName and the ToUpper calls that follow tolerate a null Name.
                    fieldRecord.UpperName.Set(field.Name?.ToUpper());
                    fieldRecord.Caption.Set(field.Name);
                    fieldRecord.AbbreviatedCaption.Set(field.Name?.ToUpper());
                    fieldRecord.RtdName.Set(field.Name);
                    fieldRecord.UpperRtdName.Set(field.Name?.ToUpper());
                    fieldRecord.Description.Set(field.LongName);
                    // The flat storage ID derived from the field type is cast to FlatType.
                    fieldRecord.FieldType.Set((FlatType) field.Type.ToFlatStorageID());
                    fieldRecord.IsPresentable.Set(true);
                    return fieldRecord;
                })));

            // Dispose follows SetReply, so the reply is in place before the base service is
            // disposed.
            base.Dispose();
        }
    }
}
