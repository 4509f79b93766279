/*
 * Computes a power node's value, the left operand raised to the right, passing not-calculated and
 * empty inputs through and turning non-numeric inputs into a type error value.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using System;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionNodes
{
  public class ExpNodeExponent : ExpNodeBinary
  {
    public ExpNodeExponent(IExpNode leftNode , IExpNode rightNode )
      : base(leftNode, rightNode)
    {

    }

    public override void CalculateValue()
    {
      FireValueChanging();

      // Not-calculated wins over empty: if left is not calculated and right is empty, the result
      // is NotCalculatedValue.
      if (LeftNode.Value.IsNotCalculated() || RightNode.Value.IsNotCalculated())
      {
        Value = ExpValue.NotCalculatedValue;
      }
      else if (LeftNode.Value.IsEmpty() || RightNode.Value.IsEmpty())
      {
        Value = ExpValue.EmptyValue;
      }
      else 
      if (LeftNode.Value.IsDouble && RightNode.Value.IsDouble)
        Value = new ExpValue(Math.Pow(LeftNode.Value.AsDouble, RightNode.Value.AsDouble));
      else
        Value = ErrorMessageHelper.CreateInvalidParameterTypeError(Parameters.Select(p=>p.Value).ToArray());


      IsCalculationNeeded = false;
      FireValueChanged();
    }
  }
}
