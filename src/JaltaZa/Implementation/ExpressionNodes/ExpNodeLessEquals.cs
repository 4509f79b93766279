/*
 * Evaluates left <= right for two doubles or two strings; other combinations produce an
 * invalid-parameter-type error value.
 */
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using System;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionNodes
{
  public class ExpNodeLessEquals : ExpNodeBinary
  {
    public ExpNodeLessEquals(IExpNode leftNode, IExpNode rightNode)
      : base(leftNode, rightNode)
    {

    }

    public override void CalculateValue()
    {
      // Raised before Value is reassigned and paired with FireValueChanged at the end, even when
      // the result is not calculated or empty.
      FireValueChanging();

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
        Value = new ExpValue(LeftNode.Value.AsDouble <= RightNode.Value.AsDouble);
      else
      if (LeftNode.Value.IsString && RightNode.Value.IsString)
        Value = new ExpValue(LeftNode.Value.AsString.CompareTo(RightNode.Value.AsString) <= 0);
      else
        Value = ErrorMessageHelper.CreateInvalidParameterTypeError(Parameters.Select(p => p.Value).ToArray());


      IsCalculationNeeded = false;
      FireValueChanged();
    }
  }
}
