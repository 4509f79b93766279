using System;



namespace DORLABEX.Core.InProc
{
	/// <summary>
	/// Status of an in-process reply: one status code and its optional text.
	/// </summary>
	internal class DLActiveStatus : IDLStatus
	 {
		public DLActiveStatus (EDLStatusCode statusCode, string statusText= null)
		 {
			StatusCode	= statusCode;
			StatusText	= statusText;
		 }

		public EDLStatusCode	StatusCode	{ get; }

		public bool IsIdle		{	get { return StatusCode == EDLStatusCode.Idle; } }
		public bool IsOK		{	get { return StatusCode == EDLStatusCode.OK; } }
		public bool IsBusy		{	get { return StatusCode == EDLStatusCode.Busy; } }
		public bool IsError		{	get { return StatusCode == EDLStatusCode.Error; } }

		public string	StatusText	{ get; }
	 }	// DLActiveStatus
}
