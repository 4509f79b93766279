/*
 * Finds the longest symbol match in a string, with a maximum symbol length exposed.
 */
namespace DalleZo.Utility {
  public interface ISymbolMatcher {
    int MaxSymbolLenght {
      get;
    }
          
    string FindLongestMatch(string fromStr);
  }
}
