/*
 * Builds a fixed reply from a given list of tick field definitions and sends no request of its
 * own. The constructor maps each IDLField into a TField, wraps the results in a record set, sets
 * that as the reply and then disposes the service.
 */
using DORLABEX.Providers.Common.Services;

using CU.ShMem;
using DORLABEX.Common.DLValues;
using DORLABEX.Base;

using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Common;
using DORLABEX.Core;

namespace DORLABEX.Providers.ELJProvider.Services
{
    internal class TickFieldAutoSuggestSvc : ProxyService
    {
        #region Constructors

        internal TickFieldAutoSuggestSvc(CU.ShMem.NodeSvcLink service, IEnumerable<IDLField> fields)
            : base(service)
        {
            // Select is lazy, so the lambda runs, and the fields are read, only when the record
            // set enumerates the sequence.
            SetReply(SMValueFactory.Instance.ConstructRecordSet<DORLABEX.Base.TField, DORLABEX.Base.TFieldView>(fields.Select(field =>
            {
                DORLABEX.Base.TField tfield = SMValueFactory.Instance.ConstructRecord<DORLABEX.Base.TField>();
                tfield.Name.Set(field.Name);
                tfield.AbbreviatedName.Set(field.ShortName);
                // This line and the ones below tolerate a null name.
                tfield.UpperName.Set(field.Name?.ToUpper());
                tfield.Caption.Set(field.Name);
                // Unlike AbbreviatedName, which takes ShortName, the abbreviated caption is the
                // upper-cased full name. ToUpper here follows the current culture.
                tfield.AbbreviatedCaption.Set(field.Name?.ToUpper());
                tfield.RtdName.Set(field.Name);
                tfield.UpperRtdName.Set(field.Name?.ToUpper());
                tfield.Description.Set(field.LongName);
                // The field's type is converted to a storage ID and cast to FlatType. Every field
                // is marked presentable whatever its type.
                tfield.FieldType.Set((FlatType)field.Type.ToFlatStorageID());
                tfield.IsPresentable.Set(true);
                return tfield;
            })));

            // Dispose runs only after SetReply, so the reply is already in place when the service
            // is disposed.
            Dispose();
        }

        #endregion // Constructors
    }
}
