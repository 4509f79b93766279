/*
 * Immutable status text: either the given string, or the fixed text for Ok, Error or Downloading,
 * returned by ToString.
 */
using System;

namespace DalleZo.Avalanche.Utility
{
	/// <summary>
	/// Simple immutable implementation of StatusDescription
	/// </summary>
	[Serializable]
	public class SimpleStatusDescription : StatusDescription
	{
		/// <summary>
		/// Creates new SimpleStatusDescription
		/// </summary>
		public SimpleStatusDescription(string description)
		{
			myDescription = description;
		}

		public SimpleStatusDescription(StatusCode status)
		{
			// Any other status code fails this check before the switch, so the switch needs no
			// default branch.
			CommonUtility.Param.Check(status == StatusCode.Ok || status == StatusCode.Downloading || status == StatusCode.Error);
			switch (status)
			{
				case StatusCode.Ok:
					myDescription = "OK";
					break;
				case StatusCode.Error:
					myDescription = "Error";
					break;
				case StatusCode.Downloading:
					myDescription = "Downloading";
					break;
			}
		}

		#region Object Members

		public override string ToString()
		{
			return myDescription;
		}

		#endregion

		private string myDescription;
	}
}
