/*
 * Describes a flat record with one boolean, IsSnapshot, that starts as true. A view struct reads
 * that field from any flat handle through a shared template record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLReadConnectionParams : TFlatRecordT<XLReadConnectionParamsView>
	{
		public TScalar<bool> IsSnapshot;

		public XLReadConnectionParams()
			: base(33)
		{
			AutoInit();
			IsSnapshot.Set(true);
		}

		public override XLReadConnectionParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLReadConnectionParamsView(flatHandle);
		}

		public override XLReadConnectionParamsView GetView()
		{
			return new XLReadConnectionParamsView(GetHandle());
		}
	}

	public struct XLReadConnectionParamsView
	{
		FlatHandle myHandle;

		/// <summary>
		/// One template instance per view type supplies the field descriptors, so each view carries
		/// only a handle.
		/// </summary>
		static XLReadConnectionParams ourRecord = new XLReadConnectionParams();

		public XLReadConnectionParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
	}
}
