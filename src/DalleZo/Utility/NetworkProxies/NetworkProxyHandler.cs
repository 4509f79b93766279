using System.Net;

namespace DalleZo.Utility.NetworkProxies
{
	/// <summary>
	/// NetworkProxyHandler - stateful interface to a network proxy
	/// </summary>
	public interface NetworkProxyHandler
	{
		/// <summary>
		/// Init must succeed before polling; Clone gives a handler for another connection to the
		/// same proxy.
		/// </summary>
		bool		Init(IPAddress destinationIP, ushort destinationPort);
		bool		Init(string destinationAddress, ushort destinationPort);
		NetworkProxyHandler		Clone();

		string		ProxyAddress		{get;}
		ushort		ProxyPort			{get;}

		string		ProxyUsername		{get;}
		string		ProxyPassword		{get;}
		
		// polling methods...
		byte[]		GetNextMessage();					// optionally, to send after connection...
		/// <summary>
		/// The handler asks for the exact byte count it needs next; -1 means the connection should
		/// be closed.
		/// </summary>
		int			GetProcessMessageLength();			// number of bytes to read before passing to ProcessRecievedBytes (for connection),
														//		-1 to close
		bool		HasSometingToSend();				// sometimes additional messages will be required, eg. for SOCKS5

		// message passing
		bool		ProcessReceived(byte[] rcvdmsg);	// message just received ...
		
		// error info
		bool		Connected{get;}
		/// <summary>
		/// Read this after Init or ProcessReceived returns false.
		/// </summary>
		string		LastErrorMessage{get;}
	}

}
