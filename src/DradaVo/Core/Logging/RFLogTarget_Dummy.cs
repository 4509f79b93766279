namespace DradaVo.Core.Logging
{
	/// <summary>
	/// Dummy implentation of ILogTarget. Does nothing.
	/// </summary>
	public class RFLogTarget_Dummy : ILogTarget
	{
		#region ILogTarget Members

		///<summary>
		///Implementation of <see cref='DradaVo.Core.Logging.ILogTarget.IsLogging'/> 
		///</summary>
		public bool IsLogging
		{
			// Always false, so callers that check IsLogging can skip building messages.
			get {return false;}
		}

		///<summary>
		///Implementation of <see cref='DradaVo.Core.Logging.ILogTarget.Clear'/> 
		///</summary>
		public void Clear()
		{
		}

		///<summary>
		///Implementation of <see cref='DradaVo.Core.Logging.ILogTarget.Append(string)'/> 
		///</summary>
		public void Append(string line)
		{
		}

		///<summary>
		///Implementation of <see cref='DradaVo.Core.Logging.ILogTarget.Append(string[])'/> 
		///</summary>
		public void Append(string[] lines)
		{
		}

		#endregion
	}
}
