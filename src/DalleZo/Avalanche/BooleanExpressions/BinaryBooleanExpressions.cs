/*
 * Declares the contracts for boolean-valued expressions. Compute interfaces reduce an array of
 * bools or doubles, with times in one overload, to a single bool. The data source is reference
 * counted, reports its current value, and raises an update event. ConstantPosition records which
 * side of a two-operand expression holds the constant.
 */
using System;

using RenviRio;

using DalleZo.Avalanche.Forex;


namespace DalleZo.Avalanche.BooleanExpressions
{
   public interface BooleanComputeFunctionBooleanParams
   {
      bool Compute(bool[] values);
   }

   /// <summary>
   /// Because it extends the double-only contract, an implementer must provide both Compute
   /// overloads; values and times arrive as two separate arrays.
   /// </summary>
   public interface BooleanComputeFunctionDoubleAndTimeParams : BooleanComputeFunctionDoubleParams
   {
      bool Compute(double[] values, DateTime[] times);
   }

   public interface BooleanComputeFunctionDoubleParams
   {
      bool Compute(double[] values);
   }

   public interface BooleanDataSource : DalleZo.Utility.RefCounted, DalleZo.Utility.DomObject, StatusSource
   {
      bool IsValid();

      bool ReadCurrentValue();

      event BooleanValueUpdatedDelegate BooleanValueUpdated;

      ErgonomicName GetErgonomicName();
   }

   public delegate void BooleanValueUpdatedDelegate(bool newValue);

   /// <summary>
   /// Enum for ConstantPosition in TwoOperandBooleanExpression
   /// </summary>
   public enum ConstantPosition
   {
      Left,
      Right
   }
}
