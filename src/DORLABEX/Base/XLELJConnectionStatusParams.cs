/*
 * Defines a flat record holding only an IsSnapshot flag, with a view struct that reads that flag
 * at any FlatHandle through a static prototype built once in the view's static constructor.
 * ConstructView wraps a supplied handle, while GetView wraps the record's own handle.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLELJConnectionStatusParams : TFlatRecordT<XLELJConnectionStatusParamsView>
	{
		public TScalar<bool> IsSnapshot;

		public XLELJConnectionStatusParams() : base(36)
		{
			AutoInit();
		}

		public override XLELJConnectionStatusParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLELJConnectionStatusParamsView(flatHandle);
		}

		public override XLELJConnectionStatusParamsView GetView()
		{
			return new XLELJConnectionStatusParamsView(GetHandle(false));
		}
	}

	public struct XLELJConnectionStatusParamsView
	{
		static XLELJConnectionStatusParams ourRecord; 
		private FlatHandle myHandle;

		public XLELJConnectionStatusParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static XLELJConnectionStatusParamsView()
		{
			ourRecord = new XLELJConnectionStatusParams();
		}

		public TScalarView<bool> IsSnapshot { get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); } }
	}
}
