/*
 * Checks user input that is either a symbol name or an expression starting with '=', and returns
 * an InputValidationResult instead of throwing on expression errors. Input first passes through
 * the macro preprocessor. Names are checked by a symbol checker derived from the kit; expressions
 * are checked by building a record or chart data source and releasing it again. A rewrite by the
 * expression converter, or a symbol mapped by GlobalSymbolNameMapper, gives a warning that shows
 * the mapping. Static helpers create a new validator per call, and the DK variants use the kit
 * last passed to SetDefaultKit.
 */
using System;

using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.RecordFunctions;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Charts.Expressions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;

using DalleZo.Utility;

namespace DalleZo.Avalanche.ExpressionFunctions
{
	public class InputValidator
	{
		public InputValidator(Kit kit)
		{
			myKit = kit;
			mySymbolValidityChecker = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);
		}

		/// <summary>
		/// Unlike ValidateSymbolName, this gives no hint about a missing '=' for invalid names.
		/// </summary>
		public InputValidationResult ValidateSymbolNameOnly(string symbolName)
		{
			if( ! mySymbolValidityChecker.IsValidSymbol(symbolName) )
			{
				return InputValidationResult.Error("Invalid symbol: " + symbolName, 0);
			}

			if ( IsMappedSymbol(symbolName) )
			{
				return InputValidationResult.Warning("Symbol: " + symbolName + "\n is mapped to: " + SymbolNameEncoder.Decode(MappedTo(symbolName)));
			}

			return InputValidationResult.Ok;
		}

		public InputValidationResult ValidateSymbolName(string symbolName)
		{
			if( ! mySymbolValidityChecker.IsValidSymbol(symbolName) )
			{
				string result = "Invalid symbol: " + symbolName;
				// Text such as "A+B" contains an operator and is likely an expression typed
				// without '=', so it gets the old-format error.
				if( IsPossibleExpression(symbolName) )
				{
					result += "\nDid you forget '=' at the beginning of the expression?";
					return InputValidationResult.ErrorExpressionInOldFormat(result, 0);
				}
				return InputValidationResult.Error(result, 0);
			}

			if ( IsMappedSymbol(symbolName) )
			{
				return InputValidationResult.Warning("Symbol: " + symbolName + "\n is mapped to: " + SymbolNameEncoder.Decode(MappedTo(symbolName)));
			}

			return InputValidationResult.Ok;
		}

		/// <summary>
		/// Strips expression syntax around a lone symbol for display: "='ABC'" becomes "ABC" when
		/// no other quote lies between the outer ones, and "=abc_1" becomes "abc_1". Text with any
		/// other character, such as "=a+b", is returned unchanged.
		/// </summary>
		string beautifySingleSymbolExpression(string exp)
		{
			if ( exp.StartsWith("='") && exp.EndsWith("'") )
			{
				// Searches positions 2 through Length-2, which skips the final quote; for "='ABC'"
				// that covers just "ABC".
				if( exp.IndexOf('\'', 2, exp.Length - 3) == -1)
				{
					return exp.Substring(2, exp.Length - 3);
				}
			}
			else if( exp.StartsWith("=") )
			{
				bool isRealExpression = false;
				for (int i = 1; i < exp.Length; ++i)
				{
					char c = exp[i];
					if (!Char.IsLetter(c) && !Char.IsDigit(c) && c != '_')
					{
						isRealExpression = true;
						break;
					}
				}
				if(!isRealExpression)
				{
					return exp.Substring(1);
				}
			}

			return exp;
		}

		public InputValidationResult ValidateRecordExpression(string expression)
		{
			RecordDataSource exp = null;
			Record record = null;					

			string expandedExpression = expandMacros(expression);

			try
			{
				string newExpression = ExpressionConverter.UpdateExpression(expandedExpression, myKit);
				// Invalid input throws ExpressionException; other exception types are not caught
				// and reach the caller after the finally block releases what was created.
				exp = RecordExpressionCreator.Create(newExpression, myKit, false);
				record = exp.GetRecord();
				// ? Hmm: hack to get the function evaluated and obtain an exception if it fails.
				// Otherwise, some (non-failing) functions like IsOpen() would only evaluate when 
				// Evaluate gets called. Varying evaluation time is undesirable.
				record.ReadField(StandardRecordFields.LAST);

				// A rewrite means the input was accepted only after conversion, so it is reported
				// as a warning showing both forms.
				if( newExpression != expandedExpression )
				{
					string dec = beautifySingleSymbolExpression(expandedExpression);
					string enc = beautifySingleSymbolExpression(newExpression);
					bool isExpression = dec.StartsWith("=");

					return InputValidationResult.Warning("\n " + ( isExpression? "Expression: " : "Symbol: ") +
						dec + "\n is mapped to: " + enc);
				}

				return InputValidationResult.Ok;
			}
			catch ( ExpressionException e)
			{
				return InputValidationResult.Error(e.Message, e.InputPosition.Column);
			}
			finally
			{
				// The data source and its record are both released, whether validation succeeded
				// or failed.
				if ( exp != null )
				{
					exp.DecrementRefCount();
				}
				if ( record != null )
				{
					record.DecrementRefCount();
				}
			}
		}

		public InputValidationResult ValidateChartExpression(string expression)
		{	
			string expandedExpression = expandMacros(expression);

			try
			{
				string newExpression = ExpressionConverter.UpdateExpression(expandedExpression, myKit);
				// Here a rewrite returns the warning before any data source is built, so only
				// unchanged text is test-created below.
				if( newExpression != expandedExpression )
				{
					string dec = beautifySingleSymbolExpression(expandedExpression);
					string enc = beautifySingleSymbolExpression(newExpression);
					bool isExpression = dec.StartsWith("=");

					return InputValidationResult.Warning("\n " + ( isExpression? "Expression: " : "Symbol: ") +
						dec + "\n is mapped to: " + enc);
				}

				TimeSeriesProperties props = new SimpleTimeSeriesProperties(Aggregation.Daily); // any props
				// The expanded text equals the converted text at this point; the data source is
				// released at once because only successful creation matters.
				Charts.ChartDataSource exp= ChartDataSourceCreator.Create(ChartDataSourceCreator.GetLayerObjectExpressionFunctions(myKit, props), expandedExpression, myKit, props, false);
				exp.DecrementRefCount();
				return InputValidationResult.Ok;
			}
			catch(ExpressionException e)
			{
				return InputValidationResult.Error(e.Message, e.InputPosition.Column);
			}
		}

		InputValidationResult ValidatePreferRecordExpression(string symbolNameOrExpression)
		{
			string expandedSymbolNameOrExpression = expandMacros(symbolNameOrExpression);

			// Leading whitespace before '=' is allowed; any other input is treated as a symbol
			// name.
			if ( IsExpression(expandedSymbolNameOrExpression) )
			{
				InputValidationResult r = ValidateRecordExpression(expandedSymbolNameOrExpression);
				// A warning is not an error, so it is kept without trying the chart form; the
				// chart result replaces a record error only if it passes or warns.
				if ( r.IsError )
				{
					InputValidationResult cr = ValidateChartExpression(expandedSymbolNameOrExpression);
					if( ! cr.IsError )
					{
						r = cr;
					}
				}
				return r;
			}
			else
			{
				return ValidateSymbolName(expandedSymbolNameOrExpression);
			}
		}

		InputValidationResult ValidatePreferChartExpression(string symbolNameOrExpression)
		{
			string expandedSymbolNameOrExpression = expandMacros(symbolNameOrExpression);

			if ( IsExpression(expandedSymbolNameOrExpression) )
			{
				InputValidationResult r = ValidateChartExpression(expandedSymbolNameOrExpression);
				// Mirror of the record-first order: the record result is used only if the chart
				// attempt failed and the record attempt did not.
				if ( r.IsError )
				{
					InputValidationResult cr = ValidateRecordExpression(expandedSymbolNameOrExpression);
					if(! cr.IsError )
					{
						r = cr;
					}
				}
				return r;
			}
			else
			{
				return ValidateSymbolName(expandedSymbolNameOrExpression);
			}
		}

		public InputValidationResult Validate(string symbolNameOrExpression, PreferWhat what)
		{
			switch ( what )
			{
				case PreferWhat.PreferRecordExpression:
					return ValidatePreferRecordExpression(symbolNameOrExpression);

				case PreferWhat.PreferChartExpression:
					return ValidatePreferChartExpression(symbolNameOrExpression);

				default:
					// Only the two preference values are handled; any other fails the parameter
					// check and, if that returns, yields an error.
					CommonUtility.Param.Check(false);
					return InputValidationResult.Error("Don't know which expression type to prefer", 0);
			}
		}

		public string ProcessWithMacroExpansion(string expression)
		{
			return expandMacros(expression);
		}

		public string ProcessWithoutMacroExpansion(string expression)
		{
			return ExpressionPreprocessor.Process(expression, new MacroManager(), mySymbolValidityChecker);
		}

		string expandMacros(string expression)
		{
			return ExpressionPreprocessor.Process(expression, mySymbolValidityChecker);
		}

		/// <summary>
		/// With no mapper installed, nothing counts as mapped; otherwise the mapper's boolean
		/// output decides.
		/// </summary>
		private static bool IsMappedSymbol(string symbolName)
		{
			if ( GlobalSymbolNameMapper == null )
			{
				return false;
			}

			bool unused1;
			string unused2;
			GlobalSymbolNameMapper(symbolName, out unused1, out unused2);
			return unused1;
		}

		/// <summary>
		/// Returns the mapper's target name, which callers decode with SymbolNameEncoder before
		/// showing it.
		/// </summary>
		private static string MappedTo(string symbolName)
		{
			if ( GlobalSymbolNameMapper == null )
			{
				return null;
			}

			bool unused1;
			string mapped_to;
			GlobalSymbolNameMapper(symbolName, out unused1, out mapped_to);
			return mapped_to;
		}

		/// <summary>
		/// The dot is in the set, so a name such as "AB.C" also triggers the hint.
		/// </summary>
		private static bool IsPossibleExpression(string symbolName)
		{
			// heuristics: if the expression contains an operator, it is either a badly typed
			// symbol name or an expression without the leading equal.

			return (symbolName.IndexOfAny("+-*/().".ToCharArray() ) >= 0 );
		}

		private static bool IsExpression(string symbolNameOrExpression)
		{
			return symbolNameOrExpression.Trim().StartsWith("=");
		}

		// static convenience
		public static InputValidationResult ValidateSymbolNameOnly(Kit kit, string symbolName)
		{
			InputValidator factory = new InputValidator(kit);
			return factory.ValidateSymbolNameOnly(symbolName);
		}

		public static InputValidationResult ValidateSymbolName(Kit kit, string symbolName)
		{
			InputValidator factory = new InputValidator(kit);
			return factory.ValidateSymbolName(symbolName);
		}

		public static InputValidationResult ValidateRecordExpression(Kit kit, string expression)
		{
			InputValidator factory = new InputValidator(kit);
			return factory.ValidateRecordExpression(expression);
		}

		public static InputValidationResult ValidateChartExpression(Kit kit, string expression)
		{
			InputValidator factory = new InputValidator(kit);
			return factory.ValidateChartExpression(expression);
		}

		public static InputValidationResult Validate(Kit kit, string symbolOrExpression, PreferWhat what)
		{
			InputValidator factory = new InputValidator(kit);
			return factory.Validate(symbolOrExpression, what);
		}

		/// <summary>
		/// Stored statically and shared by all DK methods, which pass a null kit until this is
		/// called.
		/// </summary>
		public static void SetDefaultKit(Kit kit)
		{
			ourKit = kit;
		}
		public static InputValidationResult ValidateSymbolNameDK(string symbolName)
		{
			return ValidateSymbolName(ourKit, symbolName);
		}

		public static InputValidationResult ValidateRecordExpressionDK(string expression)
		{
			return ValidateRecordExpression(ourKit, expression);
		}

		public static InputValidationResult ValidateChartExpressionDK(string expression)
		{
			return ValidateChartExpression(ourKit, expression);
		}

		/// <summary>
		/// Prefers record expressions and falls back to chart expressions.
		/// </summary>
		public static InputValidationResult ValidateDK(string symbolOrExpression)
		{
			return Validate(ourKit, symbolOrExpression, PreferWhat.PreferRecordExpression);
		}

		static Kit ourKit = null;
		Kit myKit;
		SymbolValidityChecker mySymbolValidityChecker;
		/// <summary>
		/// Optional hook shared by all validators; when null, no symbol is reported as mapped.
		/// </summary>
		public static SymbolNameMapperDelegate GlobalSymbolNameMapper;
	}
}
