using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Core;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{

	/// <summary>
	/// TimeAndSalesFieldListSvc - Provides a list of of production defined fields.
	/// 
	/// Returns:
	/// <code>
	///		RECORD {
	///			TField	
	///		};
	/// </code>
	/// </summary>
	internal class TimeAndSalesFieldListSvc : ProxyService
	{

		/// <summary>
		/// Builds the whole reply in the constructor from the given fields, one TField record per
		/// field.
		/// </summary>
		internal TimeAndSalesFieldListSvc(NodeSvcLink service, IEnumerable<IDLField> fields) : base(service)
		{

			SetReply(SMValueFactory.Instance.ConstructRecordSet<TField, TFieldView>(

				fields.Select(field =>
				{

					var dictField = SMValueFactory.Instance.ConstructRecord<TField>();

					dictField.Name.Set(field.Name);
					dictField.AbbreviatedName.Set(field.ShortName);
					// UpperName tolerates a null Name, as do the following lines.
					dictField.UpperName.Set(field.Name?.ToUpper());

					dictField.Caption.Set(field.Name);
					dictField.AbbreviatedCaption.Set(field.Name?.ToUpper());

					dictField.RtdName.Set(field.Name);
					dictField.UpperRtdName.Set(field.Name?.ToUpper());

					dictField.Description.Set(field.LongName);
					dictField.FieldType.Set((FlatType)field.Type.ToFlatStorageID());
					dictField.IsPresentable.Set(true);

					return dictField;
				})));

			// Dispose runs once the reply is set, so the service serves only that fixed reply.
			Dispose();
		}
	}
}
