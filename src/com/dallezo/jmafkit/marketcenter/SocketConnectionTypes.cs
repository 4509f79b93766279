using com.dallezo.jmaf.serverstatus;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// The transports McSession's CommunicationState builds, by the connection type
	/// (ServerStatusSession_Fields) they serve.
	/// </summary>
	public static class SocketConnectionTypes
	{
		public const int NORMAL = ServerStatusSession_Fields.CONNECTION_REG;
		public const int ALTERNATE = ServerStatusSession_Fields.CONNECTION_ALT;
		public const int HTTP = ServerStatusSession_Fields.CONNECTION_HTTP;
		public const int SSLPROXY = ServerStatusSession_Fields.CONNECTION_SSL;
		public const int WebSocketFromURI = ServerStatusSession_Fields.CONNECTION_WEBSOCKET;
	}

	public partial class McSession
	{
		/// <summary>The connection types of ConnectionType (ServerStatusSession_Fields).</summary>
		public const int CONNECTION_TYPE_AUTO = ServerStatusSession_Fields.CONNECTION_AUTO;
		public const int CONNECTION_TYPE_DEFAULT = ServerStatusSession_Fields.CONNECTION_REG;
		public const int CONNECTION_TYPE_ALT = ServerStatusSession_Fields.CONNECTION_ALT;
		public const int CONNECTION_TYPE_HTTP = ServerStatusSession_Fields.CONNECTION_HTTP;
		public const int CONNECTION_TYPE_SSL = ServerStatusSession_Fields.CONNECTION_SSL;
		public const int CONNECTION_TYPE_BCAST = ServerStatusSession_Fields.CONNECTION_BCAST;
	}
}
