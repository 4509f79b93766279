/*
 * Provides one shared collection of arithmetic, comparison and logical operators over int, double
 * and bool. It is built once by reflecting over the nested StaticFunctions class. Each method is
 * registered under its operator symbol through OverrideFunctionName, so overloads share a name and
 * differ only by parameter types and count. The one method marked ImplicitConversion becomes the
 * int-to-double converter.
 */
using System;

namespace DalleZo.Avalanche.Expressions
{
	public class StandardIntAndDoubleFunctionsAndConversions
	{

		private static readonly FunctionCollection myCollection;

		/// <summary>
		/// The static constructor runs once before first use, so every caller shares the same
		/// collection.
		/// </summary>
		static StandardIntAndDoubleFunctionsAndConversions()
		{
			myCollection = ReflectionBasedFunctionFinder.CreateFrom(typeof(StaticFunctions));
		}

		public static FunctionCollection Collection
		{
			get
			{
				return myCollection;
			}
		}

		/// <summary>
		/// Although this class is private, reflection over its type still sees its public static
		/// methods.
		/// </summary>
		private class StaticFunctions
		{

			#region Functions
			// int functions
			[OverrideFunctionName("+")]
			public static int Add(int i1, int i2)
			{
				// Under the default unchecked context this wraps on overflow; for example,
				// int.MaxValue + 1 gives int.MinValue.
				return i1 + i2;
			}

			[OverrideFunctionName("-")]
			public static int Subtract(int i1, int i2)
			{
				return i1 - i2;
			}

			[OverrideFunctionName("*")]
			public static int Multiply(int i1, int i2)
			{
				return i1 * i2;
			}

			[OverrideFunctionName("/")]
			public static double Divide(int i1, int i2)
			{
				// Casting i1 first forces floating division, so 7 / 2 gives 3.5, and dividing by
				// zero yields infinity or NaN instead of throwing.
				return ((double)i1) / i2;
			}

			// double functions
			[OverrideFunctionName("+")]
			public static double Add(double i1, double i2)
			{
				return i1 + i2;
			}

			[OverrideFunctionName("-")]
			public static double Subtract(double i1, double i2)
			{
				return i1 - i2;
			}

			/// <summary>
			/// The unary forms reuse the binary symbols and are told apart by having a single
			/// parameter.
			/// </summary>
			[OverrideFunctionName("-")]
			public static double UnaryMinus(double i)
			{
				return -i;
			}

			[OverrideFunctionName("-")]
			public static int UnaryMinus(int i)
			{
				// Under unchecked arithmetic, negating int.MinValue gives int.MinValue back.
				return -i;
			}

			[OverrideFunctionName("+")]
			public static double UnaryPlus(double i)
			{
				return i;
			}

			[OverrideFunctionName("+")]
			public static int UnaryPlus(int i)
			{
				return i;
			}

			[OverrideFunctionName("*")]
			public static double Multiply(double i1, double i2)
			{
				return i1 * i2;
			}

			[OverrideFunctionName("/")]
			public static double Divide(double i1, double i2)
			{
				return i1 / i2;
			}

			[OverrideFunctionName("^")]
			public static double Power(double i1, double i2)
			{
				return Math.Pow(i1, i2);
			}

			/// <summary>
			/// The result is kept as a double, so 2 ^ -1 gives 0.5.
			/// </summary>
			[OverrideFunctionName("^")]
			public static double Power(int i1, int i2)
			{
				// Both ints are widened to double before Math.Pow.
				return Math.Pow(i1, i2);
			}

			[OverrideFunctionName("=")]
			public static bool EqualTo(double i1, double i2)
			{
				// This is exact equality, so 0.1 + 0.2 = 0.3 is false, and NaN equals nothing.
				return i1 == i2;
			}

			[OverrideFunctionName("=")]
			public static bool EqualTo(bool i1, bool i2)
			{
				return i1 == i2;
			}

			/// <summary>
			/// Ordering comparisons exist only for doubles.
			/// </summary>
			[OverrideFunctionName(">")]
			public static bool GreaterThan(double i1, double i2)
			{
				return i1 > i2;
			}


			[OverrideFunctionName("<")]
			public static bool LessThan(double i1, double i2)
			{
				return i1 < i2;
			}

			[OverrideFunctionName(">=")]
			public static bool GreaterThanOrEqualTo(double i1, double i2)
			{
				return i1 >= i2;
			}

			[OverrideFunctionName("<=")]
			public static bool LessThanOrEqualTo(double i1, double i2)
			{
				return i1 <= i2;
			}

			[OverrideFunctionName("AND")]
			public static bool And(bool i1, bool i2)
			{
				// The non-short-circuit & is used because both operands are already evaluated as
				// call arguments.
				return i1 & i2;
			}

			[OverrideFunctionName("OR")]
			public static bool Or(bool i1, bool i2)
			{
				return i1 | i2;
			}

			[OverrideFunctionName("NOT")]
			public static bool Not(bool i)
			{
				return !i;
			}

			#endregion


			#region Conversions
			/// <summary>
			/// Being the only marked method, it is the sole converter the collection gets.
			/// </summary>
			[ImplicitConversion]
			public static double ImplicitConvert(int i)
			{
				return i;
			}

			/// <summary>
			/// Unmarked, so it is registered as an ordinary function named ToInt; the cast
			/// truncates toward zero, so -2.7 gives -2.
			/// </summary>
			public static int ToInt(double d)
			{
				return (int)d;
			}
			#endregion
		}
	}
}
