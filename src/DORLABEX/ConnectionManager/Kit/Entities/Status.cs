namespace DORLABEX.ConnectionManager.Kit.Entities
{
	/// <summary>
	/// Kit implementation status
	/// </summary>
	public enum Status
	{
		/// <summary>
		/// SleptIn is set only by the proxy, which mirrors its owning connector.
		/// </summary>
		Error = -1,
		Idle,
		Initialized,
		Connecting,
		Connected,
		Disconnecting,
		Disconnected,
		SleptIn,
	}
}
