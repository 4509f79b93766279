/*
 * Defines the recognition row parameter record, with filter and field string arrays, a count, an
 * index and a snapshot flag cleared after AutoInit(). Its views are built over a given handle or
 * over the record's own handle.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLRecognitionRowParams : TFlatRecordT<XLRecognitionRowParamsView>
	{
		public TStringArray FilterList;
		public TStringArray Fields;
		public TScalar<int> Count;
		public TScalar<int> Index;
		public TScalar<bool> IsSnapshot;

		public XLRecognitionRowParams()
			: base(98)
		{
			AutoInit();
			IsSnapshot.Set(false);
		}

		public override XLRecognitionRowParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLRecognitionRowParamsView(flatHandle);
		}

		public override XLRecognitionRowParamsView GetView()
		{
			return new XLRecognitionRowParamsView(GetHandle());
		}
	}
}
