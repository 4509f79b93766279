using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
  /// <summary>
  /// Expression with operation*
  /// </summary>
  public class ExpNodeMultiply : ExpNodeBinary
  {
    public ExpNodeMultiply(IExpNode leftNode, IExpNode rightNode)
      : base( leftNode, rightNode)
    {

    }
    /// <summary>
    /// Calculates the value of this node using the values from the parameter expressions
    /// </summary>
    public override void CalculateValue()
    {
      FireValueChanging();

      // Not-calculated is tested before empty. No type check is made here; every other pair goes
      // to MultiplyExpressionValues.
      if (LeftNode.Value.IsNotCalculated() || RightNode.Value.IsNotCalculated())
      {
        Value = ExpValue.NotCalculatedValue;
      }
      else if (LeftNode.Value.IsEmpty() || RightNode.Value.IsEmpty())
      {
        Value = ExpValue.EmptyValue;
      }
      else
        Value = ExpValueHelper.MultiplyExpressionValues(LeftNode.Value,RightNode.Value);

      // Cleared before FireValueChanged, so handlers see the node as up to date.
      IsCalculationNeeded = false;
      FireValueChanged();
    }
  }
}
