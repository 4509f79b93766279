namespace CU.ShMem
{
	/// <summary>
	/// TFlatArray&lt;TItem&gt; is the name its users give to TScalarArray&lt;TItem&gt;: an array of
	/// unmanaged items in one flat block.
	/// </summary>
	public class TFlatArray<TItem> : TScalarArray<TItem> where TItem : unmanaged
	{
		public TFlatArray()
		{
		}

		public TFlatArray(FlatType flatType) : base(flatType)
		{
		}
	}
}
