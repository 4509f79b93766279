namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Protocol versions of the market-centre server that change the packet layout
	/// (McSession.SupportsProtocol).
	/// </summary>
	public static class PacketDcMessageTypes
	{
		/// <summary>From this version on, string values are written with an int length.</summary>
		public const int PROTOCOL_VERSION_280 = 280;

		/// <summary>From this version on, intraday times are written as epoch seconds.</summary>
		public const int PROTOCOL_VERSION_285 = 285;
	}
}
