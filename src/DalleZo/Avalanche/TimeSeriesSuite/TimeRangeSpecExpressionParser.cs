/*
 * Parses a time-range specification string once, in the constructor, into a tree of expression
 * elements, then reports which kind of root was found: a bar count, a fixed date/time, or an
 * expression evaluated later against an aggregation and a callback that supplies the current time.
 * Parsing tries the whole text as a date, then as an integer with an optional unit suffix, and
 * only then tokenizes it on the delimiter set. A token can be a date, integer or function operand,
 * optionally followed by signed integer offsets and a dotted modifier taken from the
 * DateModifierSpec names. Empty text means TODAY. Evaluation produces the base date first, applies
 * offsets in order with each step truncated to the aggregation, and lets a modifier wrap the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	public class TimeRangeSpecExpressionParser
	{
		public string Expression
		{
			get 
			{
				return expression; 
			}
		}
		
		private Parser Parser;
		private CharacterSet Delimiters;
		private ExpressionElement ExpressionRoot;
		private LiteralSet DateTimeModifiers;
		private string expression;

		public TimeRangeSpecExpressionParser(string expression)
		{
			// '(' ends a function name, '+' and '-' separate offsets, and '.' ends a token before
			// a modifier name, so each of these must stay in the set.
			Delimiters = new CharacterSet { ',', '+', '-', ' ', ')', '(', '.' };
			this.expression = expression;
			this.Parser = new Parser(expression);
			// Modifier names after a dot are matched against the names of DateModifierSpec.
			this.DateTimeModifiers = new LiteralSet(DateTimeFunctions.ToArray());

			try
			{
				this.ExpressionRoot = ParseRootExpression();
			}
			finally
			{
				if (ExpressionRoot == null)
					ExpressionRoot = CreateDefaultExpression();
			}
		}

		/// <summary>
		/// True for a plain integer such as "200", and also for a suffixed one such as "5D";
		/// BarCount then returns 5 and ignores the suffix.
		/// </summary>
		public bool IsBarCount
		{
			get 
			{
				return ExpressionRoot is IntElement; 
			}
		}

		public int BarCount
		{
			get 
			{
				if (!IsBarCount) return -1;
				return (ExpressionRoot as IntElement).Value;
			}
		}

		/// <summary>
		/// A DateTimeElement also implements CalculatedExpression, so IsExpression is true as well
		/// and EvaluateExpression returns the date truncated to the aggregation.
		/// </summary>
		public bool IsFixedDateTime
		{
			get 
			{
				return ExpressionRoot is DateTimeElement; 
			}
		}

		public DateTime FixedDateTime
		{
			get 
			{
				if (!IsFixedDateTime) return DateTime.MinValue;
				return (ExpressionRoot as DateTimeElement).Value;
			}
		}

		public bool IsExpression
		{
			get
			{
				return ExpressionRoot is CalculatedExpression;
			}
		}

		/// <summary>
		/// A bar-count root is not a CalculatedExpression, so it yields DateTime.MinValue.
		/// </summary>
		public DateTime EvaluateExpression(Aggregation aggregation, GetDateTimeNow getNowCallback)
		{
			if (!IsExpression) return DateTime.MinValue;
			var retVal = (ExpressionRoot as CalculatedExpression).Evaluate(aggregation, getNowCallback);
			return retVal;
		}

		private TimeRangeSpecExpressionParser.ExpressionElement CreateDefaultExpression()
		{
			return new DateTimeExpression();
		}

		private TimeRangeSpecExpressionParserException Error(string description, string near = "")
		{
			return new TimeRangeSpecExpressionParserException(description, this.Expression, !String.IsNullOrEmpty(near) ? near: (Parser.IsEOS() ? "<end>" : Parser.GetRemainingContent(false)));
		}

		private TimeRangeSpecExpressionParser.ExpressionElement ParseRootExpression()
		{
			var content = Parser.PeekRemainingContent(false);

			if (String.IsNullOrEmpty(content))
			{
				// Empty input is treated as the TODAY function.
				return new TimeRangeSpecExpressionParser.Function() { Name = "TODAY" };
			}

			// The whole text is tried as a date first, so a date containing '-', '.' or spaces is
			// not split apart by the delimiters.
			var element = ParseDateTime(content);
			if (element != null) return element;

			element = ParseInt(content);
			if (element != null) return element;

			element = ParseExpression();
			// Any non-blank text left after the expression makes the whole specification invalid.
			if (element != null && !Parser.IsEOS() && !String.IsNullOrWhiteSpace(Parser.PeekRemainingContent()))
				throw Error("Unexpected input");
			if (element != null) return element;

			throw Error("Unrecognized expression", "");
		}

		private ExpressionElement ParseExpression()
		{
			if (Parser.IsEOS())
				return null;

			char delimiter;
			// The delimiter is pushed back so that later checks for '(', '+', '-' or '.' can still
			// see it. When no delimiter is found, the rest of the input becomes the token.
			var handle = Parser.GetUpToDelimiterFromSet(Delimiters, skipBlanks: true, delimiterFound: out delimiter);
			if (delimiter != Parser.EosChar) Parser.SkipBackChar();
			else handle = Parser.GetRemainingContent(false);

			if (String.IsNullOrWhiteSpace(handle))
			{
				// An empty token at the end gives a DateTimeExpression with neither parameter set,
				// which evaluates as TODAY with no offset.
				if (Parser.IsEOS())
				{
					return new DateTimeExpression();
				}

				throw Error("Unexpected input");
			}

			// The operand is tried as a date, then as an integer, then as a function name.
			var element = ParseDateTime(handle) ?? (ExpressionElement)ParseInt(handle) ?? ParseFunction(handle);
			
			if (element!=null && !Parser.IsEOS())
			{
				// For example, "TODAY()-5D" becomes a DateTimeExpression whose DateTimeParam is
				// the TODAY function and whose DeltaParam holds one IntElement with value -5 and
				// suffix 'D'.
				if (Parser.IsNextChar(ch: '-', ignoreCase: true, skipBlanks: true) || Parser.IsNextChar(ch: '+', ignoreCase: true, skipBlanks: true))
				{
					DateTimeExpression Delta = new DateTimeExpression();
					Delta.DeltaParam = new IntExpression();
					// A leading integer becomes the first offset, and the date/time operand must
					// then come from the loop below.
					if (element is CalculatedExpression) Delta.DateTimeParam = element as CalculatedExpression;
					else if (element is IntElement) Delta.DeltaParam.Params.Add(element as IntElement);
					else throw new TimeRangeSpecExpressionParserEvaluationException("Invalid operand " + element.ToString());
					element = Delta;
					

					while ((!Parser.IsEOS()) && (Parser.IsNextChar(ch: '-', ignoreCase: true, skipBlanks: true) || Parser.IsNextChar(ch: '+', ignoreCase: true, skipBlanks: true)))
					{
						var sign = Parser.GetChar(skipBlanks: true);

						handle = Parser.GetUpToDelimiterFromSet(Delimiters, skipBlanks: true, delimiterFound: out delimiter);
						if (delimiter != Parser.EosChar) Parser.SkipBackChar();
						else handle = Parser.GetRemainingContent(false);

						var subElement = ParseInt(handle);
						if (subElement != null)
						{
							var subIntElement = subElement as IntElement;
							// The sign is folded into the value, so "-3M" is stored as -3 with
							// suffix 'M'.
							if (sign == '-') subIntElement.Value = -subIntElement.Value;
							Delta.DeltaParam.Params.Add(subIntElement);
						}
						else
						{
							subElement = ParseFunction(handle);
                            if (subElement == null)
                                subElement = ParseDateTime(handle);
							if (subElement == null)
								throw new TimeRangeSpecExpressionParserEvaluationException("Expected an operand after the sign " + sign.ToString());
							// Only one date/time operand is allowed per sum. Any later one is
							// rejected.
							if (Delta.DateTimeParam == null)
								Delta.DateTimeParam = subElement as CalculatedExpression;
							else
								throw new TimeRangeSpecExpressionParserEvaluationException("Encountered second date/time function in the string");
						}
						// The check runs after every operand, so the date/time operand must appear
						// by the second operand: "1+TODAY()" parses, but "1+2+TODAY()" fails at
						// "2".
						if (Delta.DateTimeParam == null)
							throw new TimeRangeSpecExpressionParserEvaluationException("Expression does not contain a date/time parameter");
					}
				}

				// A trailing modifier wraps the whole element, including any offsets parsed just
				// before it. It is only tried when input remains after the operand.
				if (element is CalculatedExpression)
				{
					var ext = ParseDateTimeModifier();
					if (ext != null)
					{
						ext.Inner = element as TimeRangeSpecExpressionParser.CalculatedExpression;
						element.Parent = ext;
						element = ext;
					}
				}
			}

			return element;
		}

		private TimeRangeSpecExpressionParser.ExpressionElement ParseFunction(string handle)
		{
			if (IsFunctionName(handle))
			{
				var function = new TimeRangeSpecExpressionParser.Function() { Name = handle };
				// Expect only peeks, so the next line consumes the '('.
				Expect('(');
				Parser.GetChar(skipBlanks: true);
				while (!Parser.IsNextChar(ch: ')', ignoreCase: true, skipBlanks: true))
				{
					var param = ParseExpression();
					if (param == null) break;
					function.Params.Add(param);
					// Each parameter must be followed by ')' or ','.
					ExpectAny(')', ',');
				}
				Expect(')');
				Parser.GetChar(skipBlanks: true);
				return function;
			}

			return null;
		}

		private bool IsFunctionName(string handle)
		{
			// "TODAY" matches in any case. Modifier function names must match the enum names
			// exactly, because List.Contains compares case-sensitively.
			return handle.ToUpper() == "TODAY"
				|| TimeRangeSpecExpressionParser.DateTimeFunctions.Contains(handle);
		}

		private DateTimeWithModifier ParseDateTimeModifier()
		{
			if (Parser.IsEOS() || !Parser.IsNextChar(ch: '.', ignoreCase: true, skipBlanks: true))
			{
				return null;
			}
			// The dot is consumed before the name is checked. If the name is unknown, null is
			// returned with the dot already gone, and ParseRootExpression then reports the
			// remaining text as unexpected input.
			Parser.SkipChar(ch: '.', ignoreCase: true, skipWhitespace: true);
			if (Parser.IsNextLiteralFromSet(DateTimeModifiers, skipBlanks: true))
			{
				var func = Parser.GetLiteralFromSet(DateTimeModifiers, skipBlanks: true);
				
				return new DateTimeWithModifier() { Modifier = func };
			}
			else return null;
		}

		private ExpressionElement ParseDateTimeExpression(string handle)
		{
			handle = handle.Trim().ToUpper();
			return null;
		}

		private void Expect(char expected, string actual = "")
		{
			// Expect does not consume the character. The caller does that.
			if (Parser.PeekChar(skipWhitespace: true) == expected) return;
			if (String.IsNullOrEmpty(actual)) actual = Parser.IsEOS() ? "<end>" : Parser.PeekChar(skipWhitespace: true).ToString();
			throw Error("Expected " + expected.ToString() + ", found " + actual);
		}

		private void ExpectAny(params char[] chars)
		{
			if (Parser.IsNextCharFromSet(new CharacterSet(chars), skipBlanks: true)) return;
			var actual = Parser.IsEOS() ? "<end>" : Parser.PeekChar(skipWhitespace: true).ToString();
			// The message names only the first accepted character.
			throw Error("Expected " + chars[0].ToString() + ", found " + actual);
		}

		private TimeRangeSpecExpressionParser.ExpressionElement ParseInt(string handle)
		{
			if (String.IsNullOrWhiteSpace(handle)) return null;
			int value;
			char suffix=' ';
			// When the text holds exactly one digits-plus-unit match, the last character is taken
			// as the suffix. For example, "15m" gives 15 with 'm' (minutes), while "15M" gives 15
			// with 'M' (months). "5Dx" takes 'x' as the suffix, and "5D" then fails to parse as an
			// integer.
			if (new Regex(@"\d+[mhDWMQY]").Matches(handle).Count == 1)
			{
				suffix = handle[handle.Length - 1];
				handle = handle.Substring(0, handle.Length-1);
			}
			// Without a unit the suffix stays ' ', so the offset is counted in the aggregation's
			// own steps.
			if (int.TryParse(handle, out value))
				return new IntElement() { Value = value, Suffix = suffix};
			else return null;
		}

		private static bool tryParseDateTime_SortableDateAndTime(string s, out DateTime value)
		{
			return DateTime.TryParseExact(s, "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value);
		}

		private static bool tryParseDateTime_SortableDateOnly(string s, out DateTime value)
		{
			return DateTime.TryParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value);
		}

		private static bool tryParseDateTime_CurrentCulture(string s, out DateTime value)
		{
			return DateTime.TryParse(s, out value);
		}
		private static bool tryParseDateTime_US(string s, out DateTime value)
		{
			return DateTime.TryParseExact(s, "M/d/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value);
		}

		static bool tryParseDateTime(string s, out DateTime value)
		{
			// Try sortable first, since that does not have any ambiguity.
			// Sortable also accepts leading and trailing whitespace, so 
			// do this test first.

			// Try sortable date and time ("s")
			if (tryParseDateTime_SortableDateAndTime(s, out value)) return true;

			// Try sortable date only
			if (tryParseDateTime_SortableDateOnly(s, out value)) return true;

			// Try current culture formats
			if (tryParseDateTime_CurrentCulture(s, out value)) return true;


			// Try US formats, if it's a different culture. Note this 
			// can misinterpret some ambiguous strings.
			if (tryParseDateTime_US(s, out value)) return true;

			return false;
		}

		private ExpressionElement ParseDateTime(string handle)
		{
			DateTime dateTime;
			if (!tryParseDateTime(handle, out dateTime))
				return null;
			return new DateTimeElement() { Value = dateTime };
		}

		/// <summary>
		/// These enum names serve both as one-argument function names and as dotted modifier names.
		/// </summary>
		public static List<string> DateTimeFunctions = Enum.GetNames(typeof(DateModifierSpec)).ToList<string>();
		
		public abstract class ExpressionElement
		{
			public ExpressionElement Parent;

			protected ExpressionElement()
			{ 
			}
		}

		public class Function : ExpressionElement, CalculatedExpression
		{
			public string Name;

			public List<ExpressionElement> Params = new List<TimeRangeSpecExpressionParser.ExpressionElement>();

			public System.DateTime Evaluate(Aggregation aggregation, GetDateTimeNow getNowCallback)
			{
				if (Name.ToUpper() == "TODAY")
				{
					// TODAY is the callback's current time truncated by the aggregation.
					var now = aggregation.TruncateDateTime(getNowCallback(), System.DayOfWeek.Friday);
					return now;
				}

				// A modifier function needs exactly one parameter. Any other count falls through
				// to DateTime.MinValue.
				if (TimeRangeSpecExpressionParser.DateTimeFunctions.Contains(this.Name) && this.Params.Count==1)
				{
					if (!(this.Params[0] is CalculatedExpression))
						throw new TimeRangeSpecExpressionParserEvaluationException("Non-date/time parameter found");

					// Name(x) is evaluated exactly like x.Name.
					var tempWrp = new DateTimeWithModifier() { Inner = this.Params[0] as CalculatedExpression, Modifier = this.Name };
					return tempWrp.Evaluate(aggregation, getNowCallback);
				}
				
				return DateTime.MinValue;
			}
		}

		public class DateTimeElement : ExpressionElement, CalculatedExpression
		{
			public DateTime Value;

			public System.DateTime Evaluate(Aggregation aggregation, GetDateTimeNow getNowCallback)
			{
				// A fixed date is truncated by the aggregation when it is evaluated, not when it
				// is parsed.
				return aggregation.TruncateDateTime(this.Value, System.DayOfWeek.Friday);
			}
		}

		public class IntElement : ExpressionElement
		{
			public int Value;
			public char Suffix = ' ';
			public virtual DateTime Evaluate(DateTime value, Aggregation aggregation)
			{
				// The suffix picks the unit of the increment, but the result is always truncated
				// by the caller's aggregation. 'Q' is three Monthly steps, so -2Q moves back six
				// months.
				switch (Suffix)
				{
					case 'm':
						return aggregation.TruncateDateTime(Aggregation.Intraday1min.IncrementDateTime(value, Value), DayOfWeek.Friday);
					case 'h':
						return aggregation.TruncateDateTime(Aggregation.Intraday60min.IncrementDateTime(value, Value), DayOfWeek.Friday);
					case 'D':
						return aggregation.TruncateDateTime(Aggregation.Daily.IncrementDateTime(value, Value), DayOfWeek.Friday);
					case 'W':
						return aggregation.TruncateDateTime(Aggregation.Weekly.IncrementDateTime(value, Value), DayOfWeek.Friday);
					case 'M':
						return aggregation.TruncateDateTime(Aggregation.Monthly.IncrementDateTime(value, Value), DayOfWeek.Friday);
					case 'Q':
						return aggregation.TruncateDateTime(Aggregation.Monthly.IncrementDateTime(value, Value*3), DayOfWeek.Friday);
					case 'Y':
						return aggregation.TruncateDateTime(Aggregation.Annually.IncrementDateTime(value, Value), DayOfWeek.Friday);
					default:
						// With no suffix the value counts steps of the current aggregation.
						return aggregation.TruncateDateTime(aggregation.IncrementDateTime(value, Value), DayOfWeek.Friday);
				}
			}
		}

		public class IntExpression : IntElement
		{
			public List<IntElement> Params = new List<IntElement>();

			public override DateTime Evaluate(DateTime value, Aggregation aggregation)
			{
				// Offsets are applied left to right, each to the previous result and each
				// truncated. Because of this, "+1M-1D" can differ from "-1D+1M".
				return Params.Aggregate(value, (currentValue, param) => param.Evaluate(value: currentValue, aggregation: aggregation));
			}
		}

		public class DateTimeExpression : ExpressionElement, CalculatedExpression
		{
			public IntExpression DeltaParam;
			public CalculatedExpression DateTimeParam;

			public System.DateTime Evaluate(Aggregation aggregation, GetDateTimeNow getNowCallback)
			{
				// A missing DateTimeParam means TODAY and a missing DeltaParam adds no delta. The
				// DateTimeExpression created as a default has neither set.
				var date = DateTimeParam != null
					? DateTimeParam.Evaluate(aggregation, getNowCallback)
					: new Function() { Name = "TODAY" }.Evaluate(aggregation, getNowCallback);
				return DeltaParam != null ? DeltaParam.Evaluate(date, aggregation) : date;
			}
		}

		public class DateTimeWithModifier : ExpressionElement, CalculatedExpression
		{
			public TimeRangeSpecExpressionParser.CalculatedExpression Inner;
			public string Modifier;

			public System.DateTime Evaluate(Aggregation aggregation, GetDateTimeNow getNowCallback)
			{
				// Modifier always comes from a DateModifierSpec name, so the case-sensitive
				// Enum.Parse finds it. No truncation is applied after the modifier.
				var x = (DateModifierSpec)Enum.Parse(typeof(DateModifierSpec), Modifier);
				return DateModifierSpecExt.Evaluate(x,Inner.Evaluate(aggregation, getNowCallback));
			}
		}

		/// <summary>
		/// Function, DateTimeElement, DateTimeExpression and DateTimeWithModifier implement this,
		/// and it is the type checked when deciding whether an element can be a date operand or
		/// take a modifier.
		/// </summary>
		public interface CalculatedExpression
		{
			System.DateTime Evaluate(Aggregation aggregation, GetDateTimeNow getNowCallback);
		}
    }
}
