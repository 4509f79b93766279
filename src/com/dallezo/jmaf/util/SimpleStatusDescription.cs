using System;

namespace com.dallezo.jmaf.util
{
	/// <summary>
	/// A trivial implementation of StatusDescription that just accepts a String.
	/// </summary>
	public class SimpleStatusDescription : StatusDescription
	{
		//-- Constructor(s) ---------------------------
		public SimpleStatusDescription(String description)
		{
			// A null description is accepted and ToString then returns null.
			myDescription = description;
		}

		//-- StatusDescription methods ----------------
		public override String ToString()
		{
			return myDescription;
		}

		//-- Private members --------------------------
		private String myDescription;
	}
}
