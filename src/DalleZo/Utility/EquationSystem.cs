/*
 * Defines the double-valued operators that EvaluationStack applies. Binary and unary base classes
 * pop their operands off the argument stack, call the subclass's Calculate and push the result
 * back. OperatorRepository hands out one shared instance per operator character. The priority and
 * associativity of each instance decide, in EvaluationStack.AddOperator, when a pending operator
 * is applied.
 */
using System;
using System.Collections;
using CommonUtility;

namespace DalleZo.Utility
{
	#region Class BinaryInfixDoubleOperatorBase
	/// <summary>
	/// Subclasses supply only Calculate; popping the operands, casting them and pushing the result
	/// stay in Apply.
	/// </summary>
	public abstract class BinaryInfixDoubleOperatorBase : IOperator
	{
		private int myPriority;
		private bool myIsRightAssociative;

		public BinaryInfixDoubleOperatorBase(int priority, bool isRightAssociative)
		{
			myPriority = priority;
			myIsRightAssociative = isRightAssociative;
		}

		public bool Apply(Stack argStack)
		{
			// Leaves the stack unchanged when there are too few arguments.
			if (argStack.Count < 2)
				return false;
			// The right operand is on top, so the pops are reversed to keep 8-3 giving 5.
			object rightOperand = argStack.Pop();
			object leftOperand = argStack.Pop();
			// These unboxing casts need boxed double operands; a boxed int or any other type
			// throws InvalidCastException.
			double left = (double) leftOperand;
			double right = (double) rightOperand;
			argStack.Push(Calculate(left, right));
			return true;
		}

		public int Priority
		{
			get{ return myPriority; }
		}

		public bool IsRightAssociative
		{
			get{ return myIsRightAssociative; }
		}

		protected abstract double Calculate (double left, double right);
	}
	#endregion

	#region Class UnaryPrefixDoubleOperatorBase

	/// <summary>
	/// Pops one operand and pushes one result. It is never right-associative, so an equal-priority
	/// operator already on the stack is applied first.
	/// </summary>
	public abstract class UnaryPrefixDoubleOperatorBase : IOperator
	{
		private int myPriority;

		public UnaryPrefixDoubleOperatorBase(int priority)
		{
			myPriority = priority;
		}

		public bool Apply(Stack argStack)
		{
			// Returns false without touching the stack when no operand is there.
			if (argStack.Count < 1)
				return false;
			object o = argStack.Pop();
			double d = (double) o;
			argStack.Push(Calculate(d));
			return true;
		}

		public int Priority
		{
			get{ return myPriority; }
		}

		public bool IsRightAssociative
		{
			get{ return false; }
		}

		protected abstract double Calculate (double arg);
	}
	#endregion

	#region Class OperatorRepository
	/// <summary>
	/// This class contains several static instances of IOperator implementations.
	/// The factory method returns these instances.
	/// </summary>
	public class OperatorRepository
	{
		public class AddOperator : BinaryInfixDoubleOperatorBase
		{
			public AddOperator(int priority)
				: base(priority, false)
			{
			}
			protected override double Calculate (double left, double right)
			{
				return left + right;
			}
		}

		public class SubtractOperator : BinaryInfixDoubleOperatorBase
		{
			public SubtractOperator(int priority)
				: base(priority, false)
			{
			}
			protected override double Calculate (double left, double right)
			{
				return left - right;
			}
		}

		public class MultiplyOperator : BinaryInfixDoubleOperatorBase
		{
			public MultiplyOperator(int priority)
				: base(priority, false)
			{
			}
			protected override double Calculate (double left, double right)
			{
				return left * right;
			}
		}
		public class DivideOperator : BinaryInfixDoubleOperatorBase
		{
			public DivideOperator(int priority)
				: base(priority, false)
			{
			}
			protected override double Calculate (double left, double right)
			{
				// Floating-point division never throws: 1/0 gives positive infinity and 0/0 gives
				// NaN.
				return left / right;
			}
		}
		public class PowerOperator : BinaryInfixDoubleOperatorBase
		{
			/// <summary>
			/// Passes true so chained powers group from the right. Math.Pow gives NaN for a
			/// negative base with a fractional exponent, e.g. (-8)^0.5.
			/// </summary>
			public PowerOperator(int priority)
				: base(priority, true)
			{
			}
			protected override double Calculate (double left, double right)
			{
				return Math.Pow(left, right);
			}
		}
		public class PlusSignOperator : UnaryPrefixDoubleOperatorBase
		{
			public PlusSignOperator(int priority)
				: base(priority)
			{
			}
			protected override double Calculate (double arg)
			{
				return arg;
			}
		}
		public class MinusSignOperator : UnaryPrefixDoubleOperatorBase
		{
			public MinusSignOperator(int priority)
				: base(priority)
			{
			}
			protected override double Calculate (double arg)
			{
				return -arg;
			}
		}
		/// <summary>
		/// Priorities order the operators: + - below * / below ^ below the sign operators.
		/// </summary>
		static private IOperator ourAddOperator        = new AddOperator(1);
		/// <summary>
		/// Every caller shares these instances; they hold only their priority, so one instance
		/// serves every expression.
		/// </summary>
		static private IOperator ourSubOperator		   = new SubtractOperator(1);
		/// <summary>
		/// Example: in 1-2*3, when * arrives the pending - has lower priority and waits, so 2*3 is
		/// applied first and the result is -5.
		/// </summary>
		static private IOperator ourMulOperator		   = new MultiplyOperator(2);
		static private IOperator ourDivOperator		   = new DivideOperator(2);
		static private IOperator ourPowOperator		   = new PowerOperator(3);
		/// <summary>
		/// The sign operators rank above ^, so -2^2 applies the sign first: -2 is squared and the
		/// result is 4.
		/// </summary>
		static private IOperator ourPlusSignOperator   = new PlusSignOperator(4);
		static private IOperator ourMinusSignOperator  = new MinusSignOperator(4);

		/// <summary>
		/// A character that is not an operator gives null.
		/// </summary>
		static public IOperator GetBinaryOperator(char opChar)
		{
			switch(opChar)
			{
				case '+' : return ourAddOperator;
				case '-' : return ourSubOperator;
				case '*' : return ourMulOperator;
				case '/' : return ourDivOperator;
				case '^' : return ourPowOperator;
				default  : return null;
			}
		}

		/// <summary>
		/// Only + and - have unary forms, and they return different instances from
		/// GetBinaryOperator. The same character therefore gives a different operator depending on
		/// which lookup is called.
		/// </summary>
		static public IOperator GetUnaryOperator(char opChar)
		{
			switch(opChar)
			{
				case '+' : return ourPlusSignOperator;
				case '-' : return ourMinusSignOperator;
				default  : return null;
			}
		}
	}
	#endregion
}
