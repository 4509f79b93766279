/*
 * Delegate that handles one string argument and returns a bool result.
 */
namespace DalleZo.Utility {
  public delegate bool ArgumentHandler(string argument);
}
