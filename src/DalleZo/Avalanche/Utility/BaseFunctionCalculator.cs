/*
 * Base for function calculators that return results through the ValueCalculated event rather than
 * a return value. Subclasses implement CalculateValue and report each result through
 * FireValueCalculated. ExpValueFromFieldValue turns raw field values into expression values.
 */
using System;
using System.Collections.Generic;
using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;
using DalleZo.Avalanche;

namespace DalleZo.Avalanche.Utility
{
	public abstract class BaseFunctionCalculator : IFunctionValueCalculator
	{
		#region IFunctionValueCalculator Members

		public abstract void CalculateValue(List<IExpValue> parameters);

		public event JaltaZa.Interfaces.ValueCalculatedEventHandler ValueCalculated;
		/// <summary>
		/// Raises ValueCalculated with the given sender and result. When nothing is subscribed, the
		/// result is dropped.
		/// </summary>
		protected void FireValueCalculated(IFunctionValueCalculator sender, IExpValue result)
		{
			if (ValueCalculated != null)
				ValueCalculated(sender, result);
			else
				result = null;
		}

		#endregion


		/// <summary>
		/// Null becomes EmptyValue, and so do Price, Double, Int32 and Int64 values that
		/// Value.IsDefined rejects. Defined values of those types are wrapped as numbers, and any
		/// other object is wrapped as it is. fieldType is not read.
		/// </summary>
		protected IExpValue ExpValueFromFieldValue (object fval, Type fieldType)
		{
			
			if (fval == null)
				return ExpValue.EmptyValue;
			else if (fval is DalleZo.Avalanche.Price)
			{
				if (!DalleZo.Avalanche.Value.IsDefined((DalleZo.Avalanche.Price)fval))
					return ExpValue.EmptyValue;
				else
					return new ExpValue((double)(DalleZo.Avalanche.Price)fval);

			}
			else if (fval is Double)
			{
				if (!DalleZo.Avalanche.Value.IsDefined((Double)fval))
					return ExpValue.EmptyValue;
				else
					return new ExpValue((double)fval);
			}
			else if (fval is Int32)
			{
				if (!DalleZo.Avalanche.Value.IsDefined((Int32)fval))
					return ExpValue.EmptyValue;
				else
					return new ExpValue((int)fval);
			}
			else if (fval is Int64)
			{
				if (!DalleZo.Avalanche.Value.IsDefined((Int64)fval))
					return ExpValue.EmptyValue;
				else
					return new ExpValue((long)fval);
			}

				return new ExpValue(fval);
		}

	}
}
