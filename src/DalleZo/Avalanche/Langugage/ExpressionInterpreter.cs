/*
 * Evaluates expressions while parsing them, using a chain of recursive-descent methods with one
 * method per precedence level. Each method pulls tokens from a shared Lexer and returns the
 * computed object rather than a tree. Operators and named calls are dispatched through
 * executeFunction to registered Function objects, matched by name, argument count and argument
 * type. Registered ImplicitConvertFunction objects coerce arguments that do not fit, and
 * constructors, member methods and fields are reached through reflection. Intermediate values
 * dropped because of an error or a conversion go to attemptDisposal, which calls a parameterless
 * dispose method if the object has one.
 */
using CommonUtility;

using System;
using System.Reflection;
using System.Collections;
using System.Globalization;

namespace DalleZo.Avalanche.Langugage
{

	/// <summary>
	/// A simple interpreter of an expression, which can do some arithmetic,
	/// instantiate objects, invoke functions, invoke member functions, access static fields etc.
	/// It does not have any real type checking, so you may get a run-time exception when
	/// you try to perform nonsense arithmetics, or function/member function invocation.
	/// To interpret an expression call parseExpression or parseExpressionOfType
	/// with a lexer positioned at the start of the expression.
	/// </summary>
	public class ExpressionInterpreter
	{
		/// <summary>
		/// Constructs a new interpreter with the built-in arithmetic functions
		/// and conversions. Use addFunction to add additional functions
		/// and implicit conversions or to override existing ones.
		/// </summary>
		public ExpressionInterpreter ()
		{
			// Registration order matters because lookups take the first match: for 7 / 2 both ints
			// fit IntegerDivision and give 3, while 7 / 2.0 fails the int match and reaches
			// DoubleDivision, which converts 7 to 7.0 and gives 3.5.
			addFunction (new UnaryIntegerMinus ());

			addFunction (new IntegerPlus ());
			addFunction (new IntegerMinus ());
			addFunction (new IntegerMultiplication ());
			addFunction (new IntegerDivision ());

			addFunction (new UnaryDoubleMinus ());

			addFunction (new DoublePlus ());
			addFunction (new DoubleMinus ());
			addFunction (new DoubleMultiplication ());
			addFunction (new DoubleDivision ());

			// The only built-in implicit conversion; it lets mixed int and double operands reach
			// the double operations.
			addFunction (new IntToDoubleConvert ());

			addFunction (new StaticMemberAccess ());
		}

		/// <summary>
		/// Parses the expression using the provided lexer. Checks that the
		/// resulting value is assignable to an object of type <paramref name="type"/>.
		/// </summary>
		public Object parseExpressionOfType (Lexer lexer, Type type)
		{
			// A void member call or a null field value yields null here, and null cannot be
			// checked against any type.
			Object result = parseExpression (lexer);
			if (result == null) {
				throw new InterpreterException ("The expression does not result in an object", lexer);
			}
			if (type.IsInstanceOfType (result)) {
				return result;
			} else {
				// The first registered conversion whose return type fits is used; asking for
				// double from the expression 2 gives 2.0 through IntToDoubleConvert.
				ImplicitConvertFunction convertFunction = findImplicitConversion (type, result);
				if (convertFunction == null) {
					// The caller never receives this value, so it is offered for disposal before
					// the error.
					attemptDisposal (result);
					throw new InterpreterException ("The expression does not result in object of type " + type.FullName, lexer);
				} else {
					Object convertedResult = convertFunction.invoke (result);
					// Ownership of the original is left to the converter, which reports whether
					// the caller should dispose it.
					if (convertFunction.shouldCallerTryToDisposeOfArgument) {
						attemptDisposal (result);
					}
					return convertedResult;
				}
			}
		}

		/// <summary>
		/// Parses the expression using the provided lexer.
		/// </summary>
		public Object parseExpression (Lexer lexer)
		{
			// Sums are the lowest precedence, so a full expression starts there; the lexer is left
			// on the first token that cannot continue it, and nothing here checks that the input
			// has ended.
			return parseSums (lexer);
		}

		/// <summary>
		/// Reads an object in the sense of the expression language.
		/// </summary>
		public Object readObject (Lexer lexer)
		{
			if (lexer.currentTokenType != TokenType.IDENTIFIER) {
				throw new InterpreterException ("Identifier expected", lexer);
			}
			String name = lexer.currentToken;
			lexer.advance ();

			if (lexer.currentTokenType == TokenType.CHARACTER && lexer.currentToken [0] == '(') {
				throw new InterpreterException ("Not implemented yet!", lexer);
			}

			// The name is returned unresolved; it is resolved only when parseDot needs a member of
			// it.
			return new Identifier (name);

		}

		/// <summary>
		/// Adds support for a new function to the language.
		/// </summary>
		public void addFunction (Function f)
		{
			// Lookup scans in insertion order and takes the first match, so among functions with
			// the same name and argument types the earliest added is used.
			myFunctions.Add (f);
		}

		/// <summary>
		/// Adds support for a new implicit convert function to the language.
		/// </summary>
		public void addFunction (ImplicitConvertFunction f)
		{
			// Conversions are likewise tried in insertion order, first match wins.
			myImplicitConvertFunctions.Add (f);
		}

		/// <summary>
		/// Used to attempt disposal of objects, used only for cleanup.
		/// </summary>
		public static void attemptDisposal (Object o)
		{
			// Looks up a public method named exactly dispose; the empty type array selects the
			// parameterless overload. A null object, a missing method (GetMethod returns null and
			// Invoke then throws) or an exception from dispose itself all end in the empty catch,
			// so cleanup never throws.
			try {
				Type type = o.GetType ();
				MethodInfo disposalMethod = type.GetMethod ("dispose", DISPOSE_PARAMETER_TYPES);
				disposalMethod.Invoke (o, DISPOSE_PARAMETERS);
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Used to find out if certain class has it's object the proper dispose method
		/// </summary>
		protected static bool hasDisposeMethod (Type c)
		{
			try {
				// Same lookup as attemptDisposal, reporting whether it finds the method instead of
				// calling it.
				MethodInfo disposalMethod = c.GetMethod ("dispose", DISPOSE_PARAMETER_TYPES);
				return disposalMethod != null;
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Reads a specific character we expect and throw an error if it is not present.
		/// </summary>
		protected void readSpecificCharacter (Lexer lexer, char c)
		{
			// The lexer advances only on a match; on a mismatch it stays where it is when the
			// exception is built.
			if (lexer.currentTokenType != TokenType.CHARACTER || lexer.currentToken [0] != c) {
				throw new InterpreterException ("'" + c + "' expected", lexer);
			}
			lexer.advance ();
		}

		/// <summary>
		/// Parses expressions with addition and subtraction.
		/// </summary>
		protected Object parseSums (Lexer lexer)
		{
			// Left-associative loop: 7 - 2 - 1 is computed as (7 - 2) - 1 = 4, each step replacing
			// result with the function's value.
			Object result = parseMultiplicationsDivisions (lexer);

			while (true) {
				// A non-character token, or any character other than + or -, ends the sum and is
				// left for the caller, for example a closing parenthesis or a comma.
				if (lexer.currentTokenType != TokenType.CHARACTER) {
					break;
				}
				String c = lexer.currentToken;
				// Only the first character is tested, and the whole token text then serves as the
				// function name.
				if (c [0] != '+' && c [0] != '-') {
					break;
				}
				lexer.advance ();
				Object next;
				// If the right operand fails, the left value already computed is abandoned, so it
				// is offered for disposal before the exception continues.
				try {
					next = parseMultiplicationsDivisions (lexer);
				} catch (Exception) {
					attemptDisposal (result);
					throw;
				}
				// For + with int 2 and int 3, IntegerPlus matches and the result is 5.
				result = executeFunction (c, result, next, lexer);
			}

			return result;
		}

		/// <summary>
		/// Parses expressions with multiplication and division.
		/// </summary>
		protected Object parseMultiplicationsDivisions (Lexer lexer)
		{
			// Binds tighter than sums: in 2 + 3 * 4 this level computes 3 * 4 = 12 first, and the
			// sum loop then yields 14.
			Object result = parseUnaryMinus (lexer);

			while (true) {
				if (lexer.currentTokenType != TokenType.CHARACTER) {
					break;
				}
				String c = lexer.currentToken;
				if (c [0] != '*' && c [0] != '/') {
					break;
				}
				lexer.advance ();
				Object next;
				try {
					next = parseUnaryMinus (lexer);
				} catch (Exception) {
					// Same cleanup as in parseSums: the abandoned left operand is offered for
					// disposal.
					attemptDisposal (result);
					throw;
				}
				result = executeFunction (c, result, next, lexer);
			}

			return result;
		}

		/// <summary>
		/// Parses unary minus expressions.
		/// </summary>
		protected Object parseUnaryMinus (Lexer lexer)
		{
			// A leading minus applies to a single parseDot operand, so -2 * 3 is (-2) * 3. The
			// operand is not parsed recursively here, so --1 fails with "Identifier or a number
			// expected".
			if (lexer.currentTokenType == TokenType.CHARACTER && lexer.currentToken [0] == '-') {
				lexer.advance ();

				Object a = parseDot (lexer);
				// With one argument only the unary functions can match: -3 reaches
				// UnaryIntegerMinus, and -1.5 reaches UnaryDoubleMinus.
				return executeFunction ("-", a, lexer);
			}
			return parseDot (lexer);
		}

		/// <summary>
		/// Parses <...>.<...> member access expressions.
		/// </summary>
		protected Object parseDot (Lexer lexer)
		{
			Object result = parseOperatorNew (lexer);
			// Handles chains such as a.b.c(1); each pass replaces result with the member's value
			// while another dot follows.
			while (isNextChar (lexer, '.')) {
				// A bare name is turned into an object through the Identifier conversions in
				// resolve; if none applies, the dot has nothing to act on.
				if (result is Identifier) {
					Identifier i = (Identifier)result;
					result = resolve (i);
					if (result == null) {
						throw new InterpreterException ("The identifier " + i + " cannot be resolved to any known object, yet it is accessed using the dot operator.", lexer);
					}
				}

				lexer.advance ();
				if (lexer.currentTokenType != TokenType.IDENTIFIER) {
					throw new InterpreterException ("Identifier expected", lexer);
				}
				Identifier member = new Identifier (lexer.currentToken);
				lexer.advance ();
				// A Type on the left means its own members are searched, which is how static
				// members are reached; otherwise the runtime type of the value is used.
				Type type = getTypeOfDotLeftOperand (result);
				if (isNextChar (lexer, '(')) {
					// The arguments are parsed before any method is chosen, so matching can test
					// their actual types.
					object[] parameters = parseFunctionParameters (lexer);
					bool found = false;
					// GetMethods returns public methods, inherited ones included. The first method
					// with the same name and count whose arguments match or convert is invoked, so
					// overloads are settled by the order GetMethods returns them, not by closest
					// fit.
					MethodInfo[] methods = type.GetMethods ();
					foreach (MethodInfo m in methods) {
						ParameterInfo[] parameterInfos = m.GetParameters ();
						if (m.Name.Equals (member.ToString ()) && parameterInfos.Length == parameters.Length) {
							Object[] actualArguments = new object[parameters.Length];
							if (matchFunctionArguments (parameterInfos, parameters, actualArguments)) {
								// For a Type operand the Type object is passed as the target,
								// which Invoke ignores when the method is static.
								result = m.Invoke (result, actualArguments);
								found = true;
								break;
							}
						}
					}
					if (!found) {
						// The message lists the argument type names comma separated, such as
						// (Int32, String), or () when there are no arguments.
						String errorMessage = "No match for member function " + member + " (";
						for (int i = 0; i < parameters.Length - 1; i++) {
							Type t = parameters [i].GetType ();
							errorMessage = errorMessage + t.Name + ", ";
						}
						if (parameters.Length > 0) {
							errorMessage = errorMessage + parameters [parameters.Length - 1].GetType ().Name;
						}
						errorMessage = errorMessage + ")";
						throw new InterpreterException (errorMessage, lexer);
					}
				} else {
					// Without parentheses the member is read as a field; GetField finds public
					// fields only, and for a static field the passed object is ignored.
					result = type.GetField (member.ToString ()).GetValue (result);
				}
			}
			return result;
		}

		private Type getTypeOfDotLeftOperand (Object o)
		{
			// A Type on the left stands for static access on that type, not for members of
			// System.Type itself.
			if (o is Type) {
				return (Type)o;
			} else {
				return o.GetType ();
			}
		}

		/// <summary>
		/// Parses a new expression.
		/// </summary>
		protected Object parseOperatorNew (Lexer lexer)
		{
			// new is recognised only as an identifier here, so it acts as a keyword wherever an
			// operand may start, and a result of new can still be followed by a dot.
			if (lexer.currentTokenType == TokenType.IDENTIFIER && lexer.currentToken.Equals ("new")) {
				lexer.advance ();

				if (lexer.currentTokenType != TokenType.IDENTIFIER) {
					throw new InterpreterException ("Class/type name expected", lexer);
				}

				String typeString = lexer.currentToken;
				lexer.advance ();

				// Joins dotted parts into one name: new System.Text.StringBuilder() yields the
				// string System.Text.StringBuilder.
				while (isNextChar (lexer, '.')) {
					typeString = typeString + ".";
					lexer.advance ();

					if (lexer.currentTokenType != TokenType.IDENTIFIER) {
						throw new InterpreterException ("Part of class/type name expected", lexer);
					}

					typeString = typeString + lexer.currentToken;
					lexer.advance ();
				}

				// Passing true makes Type.GetType throw when the name cannot be resolved; a name
				// that is not assembly-qualified is searched only in the calling assembly and
				// mscorlib.
				Type type = Type.GetType (typeString, true);
				// Types assignable to NoInterpreterInstantiation are refused before any
				// constructor argument is parsed.
				if (typeof (NoInterpreterInstantiation).IsAssignableFrom (type)) {
					throw new InterpreterException ("Class/type " + typeString + " is not allowed to be instantiated from the expression interpreter", lexer);
				}

				object[] parameters = parseFunctionParameters (lexer);

				// Only public instance constructors are considered; the first whose count matches
				// and whose arguments match or convert is invoked.
				ConstructorInfo[] constructors = type.GetConstructors ();
				foreach (ConstructorInfo c in constructors) {
					ParameterInfo[] parameterInfos = c.GetParameters ();
					if (parameters.Length == parameterInfos.Length) {
						Object[] actualArguments = new object[parameters.Length];
						if (matchFunctionArguments (parameterInfos, parameters, actualArguments)) {
							return c.Invoke (actualArguments);
						}
					}
				}

				throw new InterpreterException ("No matching constructor found for class " + typeString, lexer);
			} else {
				return parseParenthesis (lexer);
			}
		}

		/// <summary>
		/// Parses <...> in parenthesis expressions.
		/// </summary>
		protected Object parseParenthesis (Lexer lexer)
		{
			// Parentheses restart at the lowest precedence, so (2 + 3) * 4 gives 20.
			if (isNextChar (lexer, '(')) {
				lexer.advance ();
				Object result = parseSums (lexer);
				try {
					// A missing closing parenthesis abandons the inner value, which is offered for
					// disposal first.
					readSpecificCharacter (lexer, ')');
				} catch (Exception) {
					attemptDisposal (result);
					throw;
				}
				return result;
			} else {
				return parseObject (lexer);
			}
		}

		/// <summary>
		/// Parses object constructs.
		/// </summary>
		protected Object parseObject (Lexer lexer)
		{
			if (lexer.currentTokenType == TokenType.IDENTIFIER) {
				return parseFunctionOrObject (lexer);
			} else if (lexer.currentTokenType == TokenType.NUMBER) {
				String number = lexer.currentToken;
				lexer.advance ();
				// A literal with a decimal point becomes a double, parsed with the invariant
				// culture so that the point is read the same in any culture, e.g. 2.5. Any other
				// literal becomes an int, and one out of Int32 range, such as 3000000000, makes
				// Int32.Parse throw OverflowException.
				if (number.IndexOf ('.') != -1) {
					return Double.Parse (number, CultureInfo.InvariantCulture);
				} else {
					return Int32.Parse (number);
				}
			} else if (lexer.currentTokenType == TokenType.STRING) {
				String result = lexer.currentToken;
				lexer.advance ();
				return result;
			}
			throw new InterpreterException ("Identifier or a number expected", lexer);
		}

		/// <summary>
		/// Parses <...>(..., ..., ..., ...) function calls and recognizes the 'true' and 'false' keywords.
		/// </summary>
		protected Object parseFunctionOrObject (Lexer lexer)
		{
			String name = lexer.currentToken;
			lexer.advance ();

			// A name followed by an opening parenthesis is a call to a registered function, looked
			// up by this name in executeFunction.
			if (isNextChar (lexer, '(')) {
				object[] parameters = parseFunctionParameters (lexer);
				return executeFunction (name, parameters, lexer);
			} else if (name.ToLower ().Equals (true.ToString ().ToLower ())) {
				return true;
			} else if (name.ToLower ().Equals (false.ToString ().ToLower ())) {
				return false;
			} else {
				// Any other name stays unresolved as an Identifier; parseDot or an implicit
				// conversion decides later what it stands for.
				return new Identifier (name);
			}
		}

		/// <summary>
		/// Parses parameters comma separated expressions for functions and constructors.
		/// Returns the parsed expressions in an array, which could be empty.
		/// </summary>
		protected object[] parseFunctionParameters (Lexer lexer)
		{
			// Skips the opening parenthesis, which the caller has already seen through isNextChar.
			lexer.advance ();
			ArrayList parameters = new ArrayList ();

			while (true) {
				if (isNextChar (lexer, ')')) {
					break;
				} else {
					// Every argument after the first needs a comma before it: f() gives an empty
					// array, f(1, 2) gives two values, and f(1 2) fails with "',' or ')'
					// expected".
					if (parameters.Count > 0) {
						if (!isNextChar (lexer, ',')) {
							throw new InterpreterException ("',' or ')' expected", lexer);
						}

						lexer.advance ();
					}

					Object param;
					// If an argument fails, the arguments already collected are abandoned and
					// offered for disposal.
					try {
						param = parseSums (lexer);
					} catch (Exception) {
						foreach (Object obj in parameters) {
							attemptDisposal (obj);
						}
						throw;
					}

					parameters.Add (param);
				}
			}

			// Consumes the closing parenthesis that ended the loop.
			readSpecificCharacter (lexer, ')');

			return parameters.ToArray ();
		}

		protected static bool isNextChar (Lexer lexer, char c)
		{
			// Only the first character of a character token is compared.
			return lexer.currentTokenType == TokenType.CHARACTER && lexer.currentToken [0] == c;
		}

		private Object executeFunction (String function, Object o1, Object o2, Lexer lexer)
		{
			// The operand count in the array is what separates binary functions from unary ones of
			// the same name.
			return executeFunction (function, new Object[] { o1, o2 }, lexer);
		}

		private Object executeFunction (String function, Object o, Lexer lexer)
		{
			return executeFunction (function, new Object[] { o }, lexer);
		}

		private Object executeFunction (String function, Object[] parameters, Lexer lexer)
		{
			// Nulls are rejected up front with a 1-based position, since a null cannot be matched
			// by type; a void call as the second operand gives "Parameter 2 ... is null".
			for (int i = 0; i < parameters.Length; i++) {
				if (parameters [i] == null) {
					throw new InterpreterException ("Parameter " + (i + 1) + " passed to function " + function + " is null", lexer);
				}
			}

			foreach (Function f in myFunctions) {
				// A candidate needs its lowercased name to equal the given text exactly, the same
				// argument count, and arguments that match directly or through a conversion.
				if (f.name.ToLower ().Equals (function)) {
					Type[] argumentTypes = f.argumentTypes;
					if (argumentTypes.Length == parameters.Length) {
						Object[] actualArguments = new object[parameters.Length];
						if (matchFunctionArguments (argumentTypes, parameters, actualArguments)) {


							// invoke receives the converted arguments, so the built-in operations
							// can cast them straight to int or double.
							Object result = f.invoke (actualArguments);


							// Arguments the function flags are offered for disposal after the
							// call, because only the result is kept; the flags line up by position
							// with argumentTypes.
							bool[] shouldCallerTryToDisposeOfArguments = f.shouldCallerTryToDisposeOfArguments;
							for (int i = 0; i < actualArguments.Length; i++) {
								if (shouldCallerTryToDisposeOfArguments [i]) {
									attemptDisposal (actualArguments [i]);
								}
							}

							return result;

						}
					}
				}
			}

			// No candidate matched, so the error lists the argument types separated by commas.
			String error = "No match for function " + function + " (";
			for (int i = 0; i < parameters.Length - 1; i++) {
				Type t = parameters [i].GetType ();
				error = error + t.FullName + ", ";
			}
			if (parameters.Length > 0) {
				error = error + parameters [parameters.Length - 1].GetType ().Name;
			}
			error = error + ")";
			throw new InterpreterException (error, lexer);
		}

		private bool matchFunctionArguments (ParameterInfo[] parameterInfos, Object[] inputArguments, Object[] outputArguments)
		{
			// Reduces reflection parameters to their types so that constructors and methods share
			// the matching used for functions.
			Type[] argumentTypes = new Type[parameterInfos.Length];
			for (int i = 0; i < parameterInfos.Length; i++) {
				argumentTypes [i] = parameterInfos [i].ParameterType;
			}
			return matchFunctionArguments (argumentTypes, inputArguments, outputArguments);
		}

		private bool matchFunctionArguments (Type[] argumentTypes, Object[] inputArguments, Object[] outputArguments)
		{
			foreach (Object arg in inputArguments) {
				// A null argument matches nothing, since its type cannot be checked.
				if (arg == null) {
					return false;
				}
			}

			// The first pass only decides: each argument must be an instance of its type or have a
			// conversion. Nothing is converted yet, so a failed match leaves the inputs untouched
			// and disposes nothing.
			ImplicitConvertFunction[] convert = new ImplicitConvertFunction[inputArguments.Length];
			for (int i = 0; i < argumentTypes.Length; i++) {
				if (!argumentTypes [i].IsInstanceOfType (inputArguments [i])) {
					ImplicitConvertFunction c = findImplicitConversion (argumentTypes [i], inputArguments [i]);
					if (c != null) {
						convert [i] = c;
					} else {
						return false;
					}
				}
			}


			// The second pass fills outputArguments, converting only where the first pass chose a
			// converter; (7, 2.0) against (double, double) becomes (7.0, 2.0).
			for (int i = 0; i < inputArguments.Length; i++) {
				if (convert [i] != null) {
					object o = inputArguments [i];
					outputArguments [i] = convert [i].invoke (inputArguments [i]);
					// The value before conversion is disposed only when the converter asks for it;
					// o keeps it after the slot has been overwritten.
					if (convert [i].shouldCallerTryToDisposeOfArgument) {
						attemptDisposal (o);
					}
				} else {
					outputArguments [i] = inputArguments [i];
				}
			}

			return true;
		}

		private ImplicitConvertFunction findImplicitConversion (Type target, Object current)
		{
			foreach (ImplicitConvertFunction f in myImplicitConvertFunctions) {
				// A converter qualifies when its result fits the target, it accepts the value's
				// type, and its canConvert approves this particular value.
				if (target.IsAssignableFrom (f.returnType)
					&& f.argumentType.IsInstanceOfType (current)
					&& f.canConvert (current)) {
					return f;
				}
			}

			return null;
		}

		private Object resolve (Identifier identifier)
		{
			foreach (ImplicitConvertFunction f in myImplicitConvertFunctions) {
				// Only converters declared for exactly the Identifier type take part; the first
				// that accepts the name supplies the object, and null means none did.
				if (f.argumentType == typeof(Identifier)) {
					if (f.canConvert (identifier)) {
						return f.invoke (identifier);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Filled only through the addFunction overloads; their order is the lookup order.
		/// </summary>
		private ArrayList myFunctions = new ArrayList ();
		private ArrayList myImplicitConvertFunctions = new ArrayList ();


		/// <summary>
		/// Empty arrays select and call the parameterless dispose and are shared by every disposal.
		/// </summary>
		private static Type[] DISPOSE_PARAMETER_TYPES = new Type[0];
		private static Object[] DISPOSE_PARAMETERS = new Object[0];
	}

	/// <summary>
	/// One-argument minus for int; Int32.MinValue negates to itself unless the build enables
	/// checked arithmetic.
	/// </summary>
	internal class UnaryIntegerMinus : Function
	{
		public String name {
			get {
				return "-";
			}
		}

		public Type[] argumentTypes {
			get {
				return ourArgumentTypes;
			}
		}

		public bool[] shouldCallerTryToDisposeOfArguments {
			get {
				return ourDisposalCharacteristics;
			}
		}

		public Object invoke (Object[] arguments)
		{
			return -(int)arguments [0];
		}

		private static Type[] ourArgumentTypes = { typeof(int) };
		private static bool[] ourDisposalCharacteristics = { false };
	}

	/// <summary>
	/// Shared base for the int operators: both arguments are typed int, none is disposed, and
	/// subclasses supply only the name and the arithmetic.
	/// </summary>
	internal abstract class BinaryIntegerOperation : Function
	{
		public abstract String name { get; }

		public Type[] argumentTypes {
			get {
				return ourArgumentTypes;
			}
		}

		public bool[] shouldCallerTryToDisposeOfArguments {
			get {
				return ourDisposalCharacteristics;
			}
		}

		public Object invoke (Object[] arguments)
		{
			// The unboxing casts succeed because executeFunction calls invoke only after both
			// arguments matched int.
			return invokeImplementation ((int)arguments [0], (int)arguments [1]);
		}

		protected abstract int invokeImplementation (int i1, int i2);

		private static Type[] ourArgumentTypes = { typeof(int), typeof(int) };
		private static bool[] ourDisposalCharacteristics = { false, false };
	}

	internal class IntegerPlus : BinaryIntegerOperation
	{
		public override String name {
			get {
				return "+";
			}
		}

		protected override int invokeImplementation (int i1, int i2)
		{
			// Wraps on overflow unless checked arithmetic is enabled, e.g. 2147483647 + 1 gives
			// -2147483648.
			return i1 + i2;
		}
	}

	internal class IntegerMinus : BinaryIntegerOperation
	{
		public override String name {
			get {
				return "-";
			}
		}

		protected override int invokeImplementation (int i1, int i2)
		{
			return i1 - i2;
		}
	}

	internal class IntegerMultiplication : BinaryIntegerOperation
	{
		public override String name {
			get {
				return "*";
			}
		}

		protected override int invokeImplementation (int i1, int i2)
		{
			return i1 * i2;
		}
	}

	internal class IntegerDivision : BinaryIntegerOperation
	{
		public override String name {
			get {
				return "/";
			}
		}

		protected override int invokeImplementation (int i1, int i2)
		{
			// Truncates toward zero, so 7 / 2 is 3 and -7 / 2 is -3; a zero divisor throws
			// DivideByZeroException, which propagates out of the parser.
			return i1 / i2;
		}
	}

	internal class UnaryDoubleMinus : Function
	{
		public String name {
			get {
				return "-";
			}
		}

		public Type[] argumentTypes {
			get {
				return ourArgumentTypes;
			}
		}

		public bool[] shouldCallerTryToDisposeOfArguments {
			get {
				return ourDisposalCharacteristics;
			}
		}

		public Object invoke (Object[] arguments)
		{
			// An int operand arrives here only after conversion to double.
			return -(double)arguments [0];
		}

		private static Type[] ourArgumentTypes = { typeof(double) };
		private static bool[] ourDisposalCharacteristics = { false };
	}

	/// <summary>
	/// Same shape as the int base, with double arguments.
	/// </summary>
	internal abstract class BinaryDoubleOperation : Function
	{
		public abstract String name { get; }

		public Type[] argumentTypes {
			get {
				return ourArgumentTypes;
			}
		}

		public bool[] shouldCallerTryToDisposeOfArguments {
			get {
				return ourDisposalCharacteristics;
			}
		}

		public Object invoke (Object[] arguments)
		{
			return invokeImplementation ((double)arguments [0], (double)arguments [1]);
		}

		protected abstract double invokeImplementation (double d1, double d2);

		private static Type[] ourArgumentTypes = { typeof(double), typeof(double) };
		private static bool[] ourDisposalCharacteristics = { false, false };
	}

	internal class DoublePlus : BinaryDoubleOperation
	{
		public override String name {
			get {
				return "+";
			}
		}

		protected override double invokeImplementation (double d1, double d2)
		{
			return d1 + d2;
		}
	}

	internal class DoubleMinus : BinaryDoubleOperation
	{
		public override String name {
			get {
				return "-";
			}
		}

		protected override double invokeImplementation (double d1, double d2)
		{
			return d1 - d2;
		}
	}

	internal class DoubleMultiplication : BinaryDoubleOperation
	{
		public override String name {
			get {
				return "*";
			}
		}

		protected override double invokeImplementation (double d1, double d2)
		{
			return d1 * d2;
		}
	}

	internal class DoubleDivision : BinaryDoubleOperation
	{
		public override String name {
			get {
				return "/";
			}
		}

		protected override double invokeImplementation (double d1, double d2)
		{
			// Floating division does not throw: 1.0 / 0 gives positive infinity and 0.0 / 0 gives
			// NaN.
			return d1 / d2;
		}
	}

	internal class IntToDoubleConvert : ImplicitConvertFunction
	{
		public Type argumentType {
			get {
				return typeof(int);
			}
		}

		public Type returnType {
			get {
				return typeof(double);
			}
		}

		public bool canConvert (Object o)
		{
			// findImplicitConversion has already checked that the value is an int, and every int
			// can be widened, so the value is not inspected.
			return true;
		}

		public bool shouldCallerTryToDisposeOfArgument {
			get {
				return false;
			}
		}

		public Object invoke (Object o)
		{
			Param.check (o is int);
			// Unboxes to int before widening, because casting a boxed int directly to double
			// throws InvalidCastException.
			return (double)(int)o;
		}

	}

	/// <summary>
	/// Reads a static field by name: argument 0 is the Type and argument 1 supplies the name.
	/// </summary>
	internal class StaticMemberAccess : Function
	{
		public String name {
			get {
				return ".";
			}
		}

		public Type[] argumentTypes {
			get {
				return ourArgumentTypes;
			}
		}

		public bool[] shouldCallerTryToDisposeOfArguments {
			get {
				return ourDisposalCharacteristics;
			}
		}

		public Object invoke (Object[] arguments)
		{
			Type t = (Type)arguments [0];
			FieldInfo[] fields = t.GetFields ();

			foreach (FieldInfo f in fields) {
				// Names compare case-insensitively against the ToString of argument 1, only static
				// fields qualify, and GetFields covers public fields only; the first match is
				// returned.
				if (f.Name.ToLower ().Equals (arguments [1].ToString ().ToLower ()) && f.IsStatic) {
					return f.GetValue (arguments [0]);
				}
			}

			// No lexer is available here, so the failure is an ArgumentException rather than an
			// InterpreterException.
			throw new ArgumentException ("The field " + arguments [1].ToString () + " not found in class " + t.FullName, "");

		}

		private static Type[] ourArgumentTypes = { typeof(Type), typeof(Identifier) };
		private static bool[] ourDisposalCharacteristics = { false, false };
	}

}
