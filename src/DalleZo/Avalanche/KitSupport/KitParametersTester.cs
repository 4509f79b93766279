namespace DalleZo.Avalanche.KitSupport
{
	/// <summary>
	/// Class that can test KitParameters object to see if a connection based on
	/// those parameters can be established.
	/// </summary>
	public abstract class KitParametersTester
	{
		/// <summary>
		/// Reports through out values: result is whether the connection succeeded, abort whether
		/// testing should stop, and message the text for the user.
		/// </summary>
		public abstract void TestParameters (KitParameters kitParameters, out bool result, out bool abort, out string message);
	}
}
