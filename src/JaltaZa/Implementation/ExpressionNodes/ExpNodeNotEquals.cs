/*
 * Evaluates left != right for any operand types by negating the left value's Equals on the right
 * value.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using System;

namespace JaltaZa.Implementation.ExpressionNodes
{
  /// <summary>
  /// Not Equal Comparison Node (!=)
  /// </summary>
  public class ExpNodeNotEquals : ExpNodeBinary
  {
    public ExpNodeNotEquals(IExpNode leftNode, IExpNode rightNode)
      : base(leftNode, rightNode)
    {

    }


    public override void CalculateValue()
    {
      FireValueChanging();

      // Only not-calculated inputs are special-cased; empty operands are not, and go straight into
      // the Equals comparison.
      if (LeftNode.Value.IsNotCalculated() || RightNode.Value.IsNotCalculated())
      {
        Value = ExpValue.NotCalculatedValue;
      }
      else
     
      Value = new ExpValue(!LeftNode.Value.Equals(RightNode.Value));

      IsCalculationNeeded = false;
      FireValueChanged();
    }
  }
}
