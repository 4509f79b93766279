/*
 * Declares a static RunUnitTests entry point that takes no arguments.
 */
namespace DalleZo.Utility.UnitTests
{
	public class UnitTestRunner
	{
		public static void RunUnitTests()
		{
		}
	}
}
