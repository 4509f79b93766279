namespace DalleZo.Utility.ReflectionCache
{
	/// <summary>
	/// Reflection cache user, such as a ribbon control, offers a class name and an enumerator
	/// </summary>
	public interface IReflectionCacheUser
	{
		string RCClassName { get; }
		/// <summary>
		/// Gives the items that are cached under RCClassName.
		/// </summary>
		RCItemInfo[]	RCEnumerate();
	}
}
