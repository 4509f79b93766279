/*
 * Reader over a flat string array, opened from a handle, a pointer or a view's pointer.
 */
namespace CU.ShMem
{
	public class TStringArrayReader : TFlatArrayReader<FlatHandle, TStringView, string>
	{
		public TStringArrayReader(FlatHandle flatHandle)
			: base(flatHandle)
		{ }

		public TStringArrayReader(FlatPtr ptr)
			: base(ptr)
		{ }

		public TStringArrayReader(TStringArrayView view)
			: base(view.FlatPtr)
		{ }
	}
}
