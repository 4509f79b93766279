namespace CU.ShMem
{
	public partial class TScalarArray<TItem>
	{
		/// <summary>
		/// Appends count default (zero) items.
		/// </summary>
		private bool AppendDefault(uint count) => count == 0 || AppendRange(new TItem[count]);
	}

	public partial class TFlatArray<TItem, TItemView, TXItem>
	{
		/// <summary>
		/// Appends count default (zero) items.
		/// </summary>
		private bool AppendDefault(uint count) => count == 0 || AppendRange(new TItem[count]);
	}
}
