namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Domain class representing the session information for a symbol
	/// </summary>
	public sealed class SessionInfo
	{
		/// <summary>
		/// Values are stored as received; their encoding is not interpreted here.
		/// </summary>
		public readonly int SessionDayMap;
		public readonly int SessionStartTime;
		public readonly int SessionEndTime;

		public SessionInfo(int sessionDayMap, int sessionStartTime, int sessionEndTime)
		{
			SessionDayMap = sessionDayMap;
			SessionStartTime = sessionStartTime;
			SessionEndTime = sessionEndTime;
		}
	}
}
