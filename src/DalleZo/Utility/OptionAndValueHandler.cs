/*
 * Handles an option name together with its value, returning a bool result.
 */
namespace DalleZo.Utility {
  public delegate bool OptionAndValueHandler(string optionName, string optionValue);
}
