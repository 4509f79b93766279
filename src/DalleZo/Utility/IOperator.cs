/*
 * Operator with a priority and an associativity that applies itself to a value stack and returns a
 * bool.
 */
using System.Collections;

namespace DalleZo.Utility {
  public interface IOperator {
    int Priority {
      get;
    }
    bool IsRightAssociative {
      get;
    }
    bool Apply(Stack valueStack);
  }
}
