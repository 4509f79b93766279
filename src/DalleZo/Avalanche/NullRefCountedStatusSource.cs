/*
 * Status source whose dispose does nothing. It can be built with no status, or with a status code
 * whose description comes either from that code or from a given string.
 */
namespace DalleZo.Avalanche {
    /// <summary>
	/// This simplest implementation of the interface.
	/// </summary>
	class NullRefCountedStatusSource: Avalanche.Utility.RefCountedStatusSource {

		public NullRefCountedStatusSource() 
		{ }

		public NullRefCountedStatusSource(StatusCode statusCode) 
		: base(statusCode, new Avalanche.Utility.SimpleStatusDescription(statusCode)) 
		{ }

		public NullRefCountedStatusSource(StatusCode statusCode, string statusDescription) 
		: base(statusCode, new Avalanche.Utility.SimpleStatusDescription(statusDescription)) 
		{ }
		
		protected override void dispose() { }
	}
}
