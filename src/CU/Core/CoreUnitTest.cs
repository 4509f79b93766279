/*
 * Runs the unit-test entry points of four core components in order.
 */
namespace CU.Core
{
	public class CoreUnitTest
	{
		public static void Execute()
		{
			CoreFind.UnitTest();
			CoreMapUnitTest.Execute();
			CoreSort.UnitTest();
			CoreArrayViewFilter.UnitTest();
		}
	}
}
