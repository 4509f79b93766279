/*
 * Resolves a symbol string to its value as an object.
 */
namespace DalleZo.Utility {
  public interface ISymbolEvaluator {
    object Evaluate(string symbol);
  }
}
