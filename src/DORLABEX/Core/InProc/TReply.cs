using System;



namespace DORLABEX.Core.InProc
{
	/// <summary>
	/// In-process reply: the request with the status and value it was answered with. The answer is
	/// complete when built, so the change events are never raised.
	/// </summary>
	internal class TReply : IDLReply
	 {
		public TReply (IDLRequest request, IDLStatus status, IDLValue value)
		 {
			Request	= request;
			Status	= status;
			Value	= value;
		 }

		public IDLRequest	Request	{ get; }
		public IDLStatus	Status	{ get; }
		public IDLValue		Value	{ get; }

		public event EventHandler<IDLStatus>	StatusChanged	{ add { } remove { } }
		public event EventHandler<IDLValue>		ValueChanged	{ add { } remove { } }

		/// <summary>
		/// The request and value stay with those who made them; the reply holds nothing else.
		/// </summary>
		public void Dispose ()
		 {
		 }
	 }	// TReply
}
