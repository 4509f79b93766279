using DORLABEX.ConnectionManager.Factory.ESignal;

namespace DORLABEX.Clients.ESignal
{
	#region Class Client

	/// <summary>
	/// Client for the eSignal connector.
	/// </summary>
	public class Client : Common.Client<IESignalConnector>
	{
		#region Constructor
		/// <summary>
		/// Constructs an instance of Client with the specified connection.
		/// </summary>
		/// <param name="connector"></param>
		public Client(IESignalConnector connector) : base(connector)
		{
		}
		#endregion Constructor
   }
	#endregion Class Client

}
