/*
 * Wraps a string value that ToString returns unchanged.
 */
using System;

namespace com.dallezo.jmaf.util
{
	/// <summary>
	/// The actual object
	/// </summary>
	public class RString
	{
		internal String myValue;
		
		public RString(String value)
		{
			myValue = value;   
		}
		
		public override String ToString()
		{
			return myValue;
		}
	}
}
