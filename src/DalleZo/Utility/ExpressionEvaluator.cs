using System;
using System.Collections.Specialized;
using System.Globalization;

namespace DalleZo.Utility
{
	/// <summary>
	/// Evaluates an arithmetic expression over named symbols, e.g. "(IBM + MSFT) / 2": numbers,
	/// + - * / ^, signs and brackets (OperatorRepository, EvaluationStack); symbols are recognised
	/// by the ISymbolMatcher and valued by the ISymbolEvaluator. A failed evaluation gives null and
	/// leaves the reason in LastError.
	/// </summary>
	public class ExpressionEvaluator
	{
		private readonly ISymbolMatcher myMatcher;
		private readonly ISymbolEvaluator myEvaluator;
		private string myExpression = "";
		private string myLastError = "";

		public ExpressionEvaluator(ISymbolMatcher matcher, ISymbolEvaluator evaluator)
		{
			myMatcher = matcher;
			myEvaluator = evaluator;
		}

		public string Expression
		{
			get { return myExpression; }
			set { myExpression = value ?? ""; }
		}

		public string LastError
		{
			get { return myLastError; }
		}

		/// <summary>
		/// The symbols the expression names, each once, in order of appearance.
		/// </summary>
		public StringCollection GetSymbols()
		{
			StringCollection symbols = new StringCollection();
			Walk(null, symbols);
			return symbols;
		}

		public object Evaluate()
		{
			EvaluationStack stack = new EvaluationStack();
			if (!Walk(stack, null))
				return null;
			object result = stack.GetResult();
			if (result == null)
				myLastError = "Invalid expression";
			return result;
		}

		// Reads the expression once; pushes onto stack when given, collects symbols when given.
		private bool Walk(EvaluationStack stack, StringCollection symbols)
		{
			myLastError = "";
			string s = myExpression;
			bool expectOperand = true;
			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				if (expectOperand)
				{
					if (c == '(')
					{
						if (stack != null) stack.OpenBracket();
						i++;
						continue;
					}
					IOperator sign = OperatorRepository.GetUnaryOperator(c);
					if (sign != null)
					{
						if (stack != null && !stack.AddOperator(sign)) return Fail("Invalid expression");
						i++;
						continue;
					}
					if (char.IsDigit(c) || c == '.')
					{
						int start = i;
						while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
						double number;
						if (!double.TryParse(s.Substring(start, i - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
							return Fail("Invalid number at position " + start);
						if (stack != null) stack.AddArgument(number);
						expectOperand = false;
						continue;
					}
					string rest = s.Substring(i);
					string symbol = myMatcher.FindLongestMatch(rest.Length > myMatcher.MaxSymbolLenght ? rest.Substring(0, myMatcher.MaxSymbolLenght) : rest);
					if (string.IsNullOrEmpty(symbol))
						return Fail("Unknown symbol at position " + i);
					if (symbols != null && !symbols.Contains(symbol)) symbols.Add(symbol);
					if (stack != null)
					{
						object value = myEvaluator.Evaluate(symbol);
						if (value == null)
							return Fail("No value for " + symbol);
						double d;
						try { d = Convert.ToDouble(value, CultureInfo.InvariantCulture); }
						catch (Exception) { return Fail("Not a number: " + symbol); }
						stack.AddArgument(d);
					}
					i += symbol.Length;
					expectOperand = false;
				}
				else
				{
					if (c == ')')
					{
						if (stack != null && !stack.CloseBracket()) return Fail("Unbalanced brackets");
						i++;
						continue;
					}
					IOperator op = OperatorRepository.GetBinaryOperator(c);
					if (op == null)
						return Fail("Operator expected at position " + i);
					if (stack != null && !stack.AddOperator(op)) return Fail("Invalid expression");
					i++;
					expectOperand = true;
				}
			}
			if (expectOperand)
				return Fail("Incomplete expression");
			return true;
		}

		private bool Fail(string error)
		{
			myLastError = error;
			return false;
		}
	}
}
