namespace DalleZo.Avalanche.KitSupport
{
	/// <summary>
	/// Hack to access the unique instance of kit -
	/// for usage in impossible cases outside be!.
	/// </summary>
	public static class KitSingleton
	{
		/// <summary>
		/// Settable from anywhere and unset until a caller assigns it; nothing here enforces a
		/// single instance.
		/// </summary>
		static public Kit Kit { get; set; }
	}
}
