/*
 * Marks methods that UnitTestsInfo collects as unit tests.
 */
using System;

namespace DalleZo.Utility.UnitTests
{
	[AttributeUsage(AttributeTargets.Method)]
	public class UnitTestAttribute : System.Attribute
	{
		public UnitTestAttribute()
		{
		}
	}
}
