/*
 * Ties the common client base to an IELJConnector and adds nothing of its own.
 */
using DORLABEX.ConnectionManager.Factory.ELJ;

namespace DORLABEX.Clients.MELVORIX
{
	public class Client : Common.Client<IELJConnector>
	{
		public Client(IELJConnector connector)
			: base(connector)
		{ }
	}
}
