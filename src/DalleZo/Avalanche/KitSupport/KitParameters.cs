namespace DalleZo.Avalanche.KitSupport
{
	/// <summary>
	/// The connection parameters of a kit (server, user name, password...), as KitParametersFacet
	/// holds them; each kit has its own implementation (SimpleKitParameters and those derived from it).
	/// </summary>
	public interface KitParameters
	{
	}
}
