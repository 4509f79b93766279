/*
 * Provides an array-filter unit test entry that always returns true.
 */
namespace CU.Core;

public static class CoreArrayFilter
{
  public static bool UnitTest()
  {
    return true;
  }
}
