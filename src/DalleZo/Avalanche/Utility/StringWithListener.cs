/*
 * Wraps a non-null string and raises StringChanged only when the new value differs in ordinal
 * content; null is rejected by both the constructor and the setter.
 */
using System;

namespace DalleZo.Avalanche.Utility
{
	public class StringWithListener
	{
		public StringWithListener(string s)
		{
			CommonUtility.Param.check(s != null);

			myString = s;
		}

		public string String
		{
			get { return myString; }
			set
			{
				CommonUtility.Param.check(value != null);
				if (value.Equals(myString) == false)
				{
					myString = value;
					if (StringChanged != null) StringChanged(this);
				}
			}
		}

		public event StringChangedEvent StringChanged;

		string myString;
	}
}
