using System;
using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// View over an XLRecognitionRowParams record in flat memory; each property resolves its field
	/// through the shared static descriptor against this handle.
	/// </summary>
	public struct XLRecognitionRowParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLRecognitionRowParams ourRecord = new XLRecognitionRowParams();

		/// <summary>
		/// The handle is only stored here, so every property reads or writes whatever record the
		/// handle points at when it is used.
		/// </summary>
		public XLRecognitionRowParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringArrayView FilterList { get { return ourRecord.FilterList.GetRecordItemView(myHandle); } }
		public TStringArrayView Fields { get { return ourRecord.Fields.GetRecordItemView(myHandle); } }
		public TScalarView<int> Count { get { return ourRecord.Count.GetRecordItemView(myHandle); } }
		public TScalarView<int> Index { get { return ourRecord.Index.GetRecordItemView(myHandle); } }
		public TScalarView<bool> IsSnapshot { get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); } }
	}
}
