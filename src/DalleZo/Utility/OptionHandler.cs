/*
 * Handles an option given only by its name, returning a bool result.
 */
namespace DalleZo.Utility {
  public delegate bool OptionHandler(string optionName);
}
