using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite
{
	/// <summary>
	/// Parses the TSFL study language.
	/// </summary>
	public class StudyLanguageParser
	{
		class ParserImpl
		{
			// ST Syntax Tree
			private readonly AbstractSyntaxTree ast;

			// lexer to the underlying token stream
			private readonly StudyLanguageLexer lexer;

			#region c'tor
			/// <summary>
			/// The lexer is primed with one Read so that TokenType and TokenValue always describe
			/// the current lookahead token for every parse method.
			/// </summary>
			public ParserImpl(TextReader sourceCode, SourceLocationExtractor sourceLocationExtractor)
			{
				ast = new AbstractSyntaxTree();
				lexer = new StudyLanguageLexer(sourceCode, sourceLocationExtractor);
				lexer.Read();
			}
			#endregion

			#region Parsing
			#region Class EntryPoints
			/// <summary>
			/// The whole source must begin with "class Name"; anything other than an identifier
			/// "class" fails with a parse error at the current location.
			/// </summary>
			public AbstractSyntaxTree Parse()
			{
				// Extract the keyword class and the class name
				if (ExtractIdentifier("Keyword class") != "class")
					ThrowException("Keyword class expected.");
				Identifier className = ParseClassName();
				return ParseKnownClass(className);
			}

			public AbstractSyntaxTree ParseKnownClass(Identifier className)
			{
				ast.ClassName = className;

				// Keep on extracting used classes
				while (IsNext("using"))
				{
					lexer.Read();
					Identifier usedClassName = ParseClassName();
					ast.UsedClasses.Add(usedClassName);
				}

				// Keep on extracting enums and functions
				while (lexer.TokenType != TokenType.EOF)
				{
					if (IsNextEnum())
						ParseEnum();
					else
						ParseFunctionOrVariable();
				}

				return ast;
			}

			/// <summary>
			/// Is the next token an identifier and has the required value
			/// </summary>
			/// <param name="identifier">required value of next token</param>
			/// <returns></returns>
			private bool IsNext(string identifier)
			{
				return lexer.TokenType == TokenType.Identifier && (string)lexer.TokenValue == identifier;
			}

			/// <summary>
			/// Is the next token an enum
			/// </summary>
			/// <returns></returns>
			private bool IsNextEnum()
			{
				return lexer.TokenType == TokenType.Enum;
			}

			/// <summary>
			/// Helper function: Parses e.g. "[foo.]ClassName"
			/// </summary>
			/// <returns></returns>
			private Identifier ParseClassName()
			{
				// Cache source location
				SourceLocation location = SourceLocation;

				// Handle the first
				string val = ExtractIdentifier("Class or namespace name");

				// Subsequent parts must be prefixed with '.'
			    while (this.IsNext('.'))
				{
					lexer.Read();
					val += "." + ExtractIdentifier("Class or namespace name");
				}

				return new Identifier(val, location);
			}
			#endregion

			#region Parsing Classes

			#region Parse Enums
			private void ParseEnum()
			{
				ReadSpecificToken(TokenType.Enum);
				Identifier enumName = ReadIdentifier("Enum name");
				if( !IsNext('=') )
					throw new ParseException("Expected a '=' here." , SourceLocation);
				ReadSpecificChar('=');

				// Is this a declaration?
				if (IsNext('{'))
				{
					ReadSpecificChar('{');
					var enumDeclaration = new EnumDeclaration(enumName);
					// A trailing comma before '}' is accepted and an empty body "{}" produces an
					// enum with no values; duplicate values are not rejected here.
					while (!IsNext('}'))
					{
						Identifier enumValue = ReadIdentifier("Enum value");

						// Get next char
						if (lexer.TokenType != TokenType.Char)
							ThrowException("Expected either a , or a }.");
						char c = (char)lexer.TokenValue;
						if (c != ',' && c != '}') ThrowException("Expected either a , or a }.");
						if (c == ',')
							lexer.Read();

						enumDeclaration.Add(enumValue);
					}
					ast.Enums.Add(enumDeclaration);
					ReadSpecificChar('}');
				}
				else
				{
					throw new ParseException("Expected a '{' here", SourceLocation);
				}
			}
			#endregion

			#region Parse Function|Variable
			private void ParseFunctionOrVariable()
			{
				// Parse attributes if any
				FunctionAttributes attributes = ParseAttributes();

				// Extract return type & function name
				Identifier returnType = ReadIdentifier("Return type");
				Identifier name = ReadIdentifier("Function name");

				// Check whether it is variable
				bool isVariable = false;
				
				
				// A declaration with '=' right after the name is a variable; attributes are
				// rejected for it because only functions store them.
				if (IsNext('='))
				{
					if (attributes.Count != 0)
						throw new ParseException("A variable cannot have attributes.", attributes[0].AttributeName.SourceLocation);

					isVariable = true;
				}
				else if (!IsNext('('))
				{
					throw new ParseException("Expected a '(' or a '=' here.", SourceLocation);
				}
				// Extract the parameter list
				ParameterCollection parameters = new ParameterCollection();
				if (IsNext('('))
				{
					ReadSpecificChar('(');
					// As in enums, an empty list "()" and a trailing comma are both accepted.
					while (!IsNext(')') )
					{
						SourceLocation location = SourceLocation;
						string type = ExtractIdentifier("Parameter type");
						SourceLocation locationName = SourceLocation;
						string paramName = ExtractIdentifier("Parameter name");

						Expression defaultValue = null;
						// Only a parameter of type "vector" may carry a default, written as "name
						// # expression"; for other types a '#' fails at the separator check below.
						if(type == "vector" && IsNext('#') )
						{
							lexer.Read();
							defaultValue   = ParseExpression();
						}
						// Get next char
						if (lexer.TokenType != TokenType.Char)
							ThrowException("Expected either a , or a ).");
						char c = (char)lexer.TokenValue;
						if (c != ',' && c != ')')
							ThrowException("Expected either a , or a ).");
						if(c==',')
							lexer.Read();

						parameters.Add(new Parameter(new Identifier(type, location), new Identifier(paramName, locationName) , defaultValue));
					}
					ReadSpecificChar(')');
				}
				ReadSpecificChar('=');

				// Extract the expression
				Expression expression = ParseExpression();
				if (isVariable)
					ast.Variables.Add(new VariableDeclaration(returnType, name, expression));
				else
					ast.Functions.Add(new Function(attributes, returnType, name, parameters, expression));
			}
			/// <summary>
			/// Just like all the other parse functions, handles one attribute (name = expression) and, if it is followed by a comma, continues to the next attribute
			/// </summary>
			/// <returns></returns>
			private FunctionAttributes ParseAttributes()
			{
				// Check for existence of "["
				bool isAttribute = lexer.TokenType == TokenType.Char && (char)lexer.TokenValue == '[';
				var attributes = new FunctionAttributes();
				if (isAttribute)
				{
					lexer.Read();
					// At least one attribute is required once '[' is seen; "[]" fails because an
					// attribute name is expected.
					while (true)
					{
						Identifier attributeName = ReadIdentifier("Attribute name");
						ReadSpecificChar('=');
						Expression expr = ParseExpression();
						attributes.Add(new FunctionAttribute(attributeName, expr));

						// Get next char
						if (lexer.TokenType != TokenType.Char)
							ThrowException("Comma or closing brackets expected.");
						// Unlike the other list loops, the separator is consumed before it is
						// checked, so the next iteration already starts after the comma.
						char c = (char)lexer.ExtractTokenValue();

						// Is a new parameter coming
						if (c == ']')
							break;

						if (c != ',')
							ThrowException("Comma or closing brackets expected.");
					}
				}
				return attributes;
			}
			#endregion

			#endregion

			#region Parsing Operations

			/// <summary>
			/// Combines an identifier with its source location
			/// </summary>
			private Identifier ReadIdentifier(string identifierPurpose)
			{
				// Cache source location
				SourceLocation location = SourceLocation;
				string val = ExtractIdentifier(identifierPurpose);
				return new Identifier(val, location);
			}

			/// <summary>
			/// Returns the next value if has type identifier
			/// </summary>
			/// <param name="identifierPurpose">Purpose of identifier for error message</param>
			/// <returns></returns>
			private string ExtractIdentifier(string identifierPurpose)
			{
				if (lexer.TokenType == TokenType.Identifier)
				{
					string identifier = (string)lexer.ExtractTokenValue();
					return identifier;
				}
				ThrowException(identifierPurpose + " expected.");
				// This line is never reached because ThrowException always throws; the value
				// exists only to satisfy the compiler.
				return null; // Avoid compiler error, as ThrowException never returns
			}

			/// <summary>
			/// Reads the next token and verfies it is a character
			/// </summary>
			private void ReadSpecificChar(char c)
			{
				if (lexer.TokenType == TokenType.Char)
				{
					var extractedChar = (char)lexer.ExtractTokenValue();
					if (c != extractedChar)
					{
						ThrowException("Expected " + c);
					}
				}
				else
				{
					ThrowException("Expected " + c);
				}
			}
			#endregion

			#region Parsing Expressions

			// Public Expression entry point
			public Expression ParseExpression()
			{
				return ParseOr();
			}

			// Prepend an "or"|"and" left-to-right parser for the binary logic operators.
			private Expression ParseOr()
			{
				// Parse recursively, associativity
				var lhs = ParseAnd();

				while (lexer.TokenType == TokenType.Or)
				{
					// Cache source location
					SourceLocation location = SourceLocation;
					lexer.Read();
					var rhs = ParseAnd();
					lhs = new LogicExpression(lhs, rhs, "or", location);
				}
				return lhs;
			}

			private Expression ParseAnd()
			{
				// Parse recursively, associativity
				var lhs = ParseNot();

				while (lexer.TokenType == TokenType.And)
				{
					// Cache source location
					SourceLocation location = SourceLocation;
					lexer.Read();
					var rhs = ParseNot();
					lhs = new LogicExpression(lhs, rhs, "and", location);
				}
				return lhs;
			}

			// Prepend a "not" right-to-left parser
			private Expression ParseNot()
			{
				// 'not' recurses into itself, so it binds looser than comparisons: "not a < b"
				// negates the whole comparison.
				if (lexer.TokenType == TokenType.Not)
				{
					// Cache source location
					SourceLocation notlocation = SourceLocation;
					lexer.Read();
					var arg = ParseNot();
					return new NotExpression(arg, notlocation);
				}
				return ParseComparisons();
			}

			// Prepend a comparison left-to-right parser.
			private Expression ParseComparisons()
			{
				// Parse recursively, left-to-right associativity
				var lhs = ParseVectorBounding();

				// Comparisons chain left to right, so a<b<c becomes (a<b)<c. A single '=' means
				// equality, and two-character operators are assembled from separate char tokens:
				// "<>", "<=", ">=".
				while (IsNext('<') || IsNext('>') || IsNext('='))
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					// Extract operator
					string op = lexer.ExtractTokenValue().ToString();
					// Check for potentially concatenated operations
					if (op == "<")
					{
						// Lookahead joins '<' with a directly following '>' or '=' token; since
						// these are separate tokens, "< =" with a space also yields "<=", while
						// "=<" and "=>" are not recognised.
						if (IsNext('>') || IsNext('='))
						{
							op += ((char) lexer.ExtractTokenValue()).ToString();
						}
					}
					else if (op == ">")
					{
						if (IsNext('='))
						{
							op += ((char) lexer.ExtractTokenValue()).ToString();
						}
					}

					var rhs = ParseVectorBounding();

					lhs = new LogicExpression(lhs, rhs, op, location);
				}
				return lhs;
			}

			/// <summary>
			/// Is the next character a char with expected value
			/// </summary>
			/// <param name="c">expected char</param>
			/// <returns></returns>
			private bool IsNext(char c)
			{
				return lexer.TokenType == TokenType.Char && (char)lexer.TokenValue == c;
			}

			// Prepend a binary '#' left-to-right parser.
			private Expression ParseVectorBounding()
			{
				// Parse recursively, left-to-right associativity
				var lhs = ParseAdditionAndSubtraction();

				// '#' binds looser than '+' and '-', so a+b#c+d bounds (a+b) by (c+d); repeated
				// '#' chains to the left.
				while (IsNext('#'))
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					// extract operator
					lexer.ExtractTokenValue();

					// parse right hand side
					var rhs = ParseAdditionAndSubtraction();
					lhs = new VectorBounding(lhs, rhs, location);
				}

				return lhs;
			}

			private Expression ParseAdditionAndSubtraction()
			{
				// Parse recursively, left-to-right associativity
				var lhs = ParseDivisionAndMultiplication();

				while ( IsNext('+') || IsNext('-') )
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					// extract operator
					char op = (char)lexer.ExtractTokenValue();

					// parse right hand side
					lhs = new ArithmeticExpression(lhs, ParseDivisionAndMultiplication(), op.ToString(), location);
				}

				return lhs;
			}

			private Expression ParseDivisionAndMultiplication()
			{
				// Parse recursively, left-to-right associativity
				var lhs = ParsePower();

				while (IsNext('*') || IsNext('/'))
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					// extract operator
					char op = (char)lexer.ExtractTokenValue();

					// parse right hand side
					lhs = new ArithmeticExpression(lhs, ParsePower(), op.ToString(), location);
				}

				return lhs;
			}

			private Expression ParsePower()
			{
				// Parse recursively, associativity
				var lhs = ParseUnaryMinus();
				// Power is right-associative through recursion on the right side: 2^3^2 parses as
				// 2^(3^2), which is 512 rather than 64. It binds tighter than '*' and '/' but
				// looser than unary minus, so -2^2 parses as (-2)^2.
				if ( IsNext('^'))
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					lexer.Read();
					var rhs = ParsePower();
					return new ArithmeticExpression(lhs, rhs, "^", location);
				}
				return lhs;
			}

			private Expression ParseUnaryMinus()
			{
				// Unary minus recurses into itself, so "--x" nests two negations; because it sits
				// below power, the operand of '^' may itself be negative.
				if (IsNext('-') )
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					// extract '-'
					lexer.Read();

					// parse recursively
					var arg = ParseUnaryMinus();
					return new UnaryMinusExpression(arg, location);
				}

				return ParseWithAndIf();
			}

			/// <summary>
			/// Reads the next token and verifies it is a specific token
			/// </summary>
			/// <param name="t">token type</param>
			private void ReadSpecificToken(TokenType t)
			{
				if (lexer.TokenType != t)
				{
					ThrowException("Expected an " + t);
				}
				lexer.Read();
			}

			/// <summary>
			/// Both branches consume whole expressions up to 'then', 'else' or 'do', so an if or
			/// with used inside a larger expression takes everything to its right at the lowest
			/// precedence unless it is wrapped in parentheses.
			/// </summary>
			private Expression ParseWithAndIf()
			{
				SourceLocation location = SourceLocation;
				if (lexer.TokenType == TokenType.If)
				{
					lexer.Read();
					Expression condition = ParseExpression();
					ReadSpecificToken(TokenType.Then);
					Expression ifTrue = ParseExpression();
					// The else part is required; an if without else fails here with a parse error.
					ReadSpecificToken( TokenType.Else);
					Expression ifFalse = ParseExpression();
					return new IfExpression(condition, ifTrue, ifFalse, location);
				}
				else if (lexer.TokenType == TokenType.With)
				{
					lexer.Read();

					string variableType = ExtractIdentifier("Parameter type");
					ReadSpecificChar('=');

					Expression parameter = ParseExpression();
					ReadSpecificToken(TokenType.Do);

					Expression withExpression = ParseExpression();
					return new WithExpression(variableType, parameter, withExpression, location);
				}
				else
					return ParseFunctionCallOrIndex();
			}

			private Expression ParseFunctionCallOrIndex()
			{
				// parse leftmost expression
				var expression = ParseIdentifierOrConstantOrParenthesis();

				// are we sitting on a "("?
				while (IsNext('('))
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					// Yes, extract bracket
					lexer.Read();

					// Extract the parameter list
					ArrayList argumentList = new ArrayList();
					// An empty argument list "()" is accepted, and a trailing comma before ')' is
					// also accepted because the loop stops on ')' right after reading ','.
					while (lexer.TokenType != TokenType.Char || (char)lexer.TokenValue != ')')
					{
						// Parse next parameter
						Expression param = ParseExpression();
						argumentList.Add(param);

						// Get next char
						if (lexer.TokenType != TokenType.Char)
							ThrowException("Expected either a , or a ).");
						char c = (char)lexer.TokenValue;
						if (c != ',' && c != ')')
							ThrowException("Expected either a , or a ).");
						if (c == ',')
							lexer.Read();
					}

					// skip bracket
					ReadSpecificChar(')');

					// convert to array
					Expression[] args = (Expression[])argumentList.ToArray(typeof(Expression));

					// assemble new lhs
					expression = new FunctionCallOrIndexedAccess(expression, args, location);
				}
				return expression;
			}

			// rightmost parser, parses identifiers, constants and '(' expression ')'
			private Expression ParseIdentifierOrConstantOrParenthesis()
			{
				// Is the token an identifier?
				if (lexer.TokenType == TokenType.Identifier)
				{
					// Cache source location
					SourceLocation location = SourceLocation;
					string val = (string)lexer.ExtractTokenValue();
					Identifier id = new Identifier(val, location);
					// A dot after an identifier always means Enum.Value here, so only one level of
					// qualification is accepted in expressions, unlike class names which allow any
					// number of dotted parts.
					if (IsNext('.'))
					{
						lexer.Read();
						if (lexer.TokenType == TokenType.Identifier)
						{
							SourceLocation location2 = SourceLocation;
							string val2 = (string)lexer.ExtractTokenValue();
							var id2 = new Identifier(val2, location2);
							return new ConstantEnum(id.Name, id2.Name, location);
						}
						else
						{
							ThrowException("Expected identifier (enum value)");
							return null;
						}
					}

					// The keyword is matched without regard to case, so "undefined", "Undefined"
					// and "UNDEFINED" all become NaN; the invariant culture keeps this independent
					// of the machine's locale.
					if (id.Name.ToUpper(CultureInfo.InvariantCulture) == "UNDEFINED")
					{
						return new ConstantDouble(double.NaN, location);
					}

					return id;
				}

				// Or 'this'?
				if (lexer.TokenType == TokenType.This)
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					lexer.ExtractTokenValue();
					return new Identifier("this", location);
				}

				// Is the token a double?
				if (lexer.TokenType == TokenType.Double)
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					return new ConstantDouble((double)lexer.ExtractTokenValue(), location);
				}

				// Is the token an int?
				if (lexer.TokenType == TokenType.Integer)
				{
					// Cache source location
					SourceLocation location = SourceLocation;

					return new ConstantInteger((int)lexer.ExtractTokenValue(), location);
				}

				// Parenthesized expression (treat it as a single entity)
				if (IsNext('('))
				{
					lexer.Read();
					var expr = ParseExpression();
					ReadSpecificChar(')');
					return expr;
				}

				ThrowException("Identifier or a constant expected.");
				return null; // Avoid compiler error, as ThrowException never returns
			}
			#endregion
			#endregion

			/// <summary>
			/// throws exception with the current source location
			/// </summary>
			/// <param name="message">message text</param>
			private void ThrowException(string message)
			{
				// The location is the lexer's current token, so errors point at the token that
				// failed rather than at the start of the construct.
				throw new ParseException(message, lexer.SourceLocation);
			}

			/// <summary>
			/// Extracts the current source location from the lexer
			/// </summary>
			private SourceLocation SourceLocation
			{
				get { return lexer.SourceLocation; }
			}


		}	// class ParserImpl

		#region main entry point
		public static AbstractSyntaxTree Parse(TextReader sourceCode, SourceLocationExtractor sourceLocationExtractor)
		{
			ParserImpl impl = new ParserImpl(sourceCode, sourceLocationExtractor);
			return impl.Parse();
		}

		/// <summary>
		/// Use when the class header has already been consumed or is supplied externally; the
		/// source must begin directly with 'using' clauses or declarations.
		/// </summary>
		public static AbstractSyntaxTree ParseKnownClass(TextReader sourceCode, Identifier className, SourceLocationExtractor sourceLocationExtractor)
		{
			ParserImpl impl = new ParserImpl(sourceCode, sourceLocationExtractor);

			return impl.ParseKnownClass(className);
		}

		/// <summary>
		/// Should be used when parsing single expressions such as Source property in ST instance.
		/// </summary>
		/// <param name="sourceCode"></param>
		/// <param name="sourceLocationExtractor"></param>
		/// <returns></returns>
		public static Expression ParseExpression(TextReader sourceCode, SourceLocationExtractor sourceLocationExtractor)
		{
			ParserImpl impl = new ParserImpl(sourceCode, sourceLocationExtractor);

			return impl.ParseExpression();
		}
		#endregion

		#region post transormations
		/// <summary>
		/// Replaces this(0) in all function bodies by Double.NaN
		/// </summary>
		/// <param name="ast">syntax tree to transform</param>
		public static void TransformThis0(AbstractSyntaxTree ast)
		{
			NanTransformer transformer = new NanTransformer();
			// Only function bodies are rewritten; variable initializers and attribute expressions
			// keep any this(0) they contain.
			foreach (Function function in ast.Functions)
			{
				// The visitor replaces children in place and returns a new node only for a
				// matching this(0), so a function whose whole body is this(0) is left unchanged
				// here because the returned value is discarded.
				function.Expression.Visit(transformer);
			}
		}
		#endregion post transormations

	}	// class StudyLanguageParser

	/// <summary>
	/// This transformer transforms code of the form this(0) into Double.NaN
	/// </summary>
	public class NanTransformer : ExpressionVisitor
	{
		#region ExpressionVisitor Members

		/// <summary>
		/// Identifier visitor
		/// </summary>
		/// <param name="id">Identifier</param>
		/// <returns>id</returns>
		public Expression Visiting(Identifier id)
		{
			return id;
		}

		/// <summary>
		/// ConstantEnum visitor
		/// </summary>
		/// <param name="en">ConstantEnum</param>
		/// <returns>en</returns>
		public Expression Visiting(ConstantEnum en)
		{
			return en;
		}

		/// <summary>
		/// VectorBounding visitor
		/// </summary>
		/// <param name="expr">VectorBounding</param>
		/// <returns>id</returns>
		public Expression Visiting(VectorBounding expr) 
		{
			Expression boundingExpr = expr.BoundingExpression.Visit(this);
			Expression vectorExpr = expr.VectorExpression.Visit(this);
			if (boundingExpr != expr.BoundingExpression)
				expr.BoundingExpression = boundingExpr;
			if (vectorExpr != expr.VectorExpression)
				expr.VectorExpression = vectorExpr;
			return expr;
		}

		/// <summary>
		/// ConstantInteger visitor
		/// </summary>
		/// <param name="i">ConstantInteger</param>
		/// <returns>i</returns>
		public Expression Visiting(ConstantInteger i) 
		{
			return i;
		}

		/// <summary>
		/// ConstantBool visitor
		/// </summary>
		/// <param name="b">ConstantBool</param>
		/// <returns></returns>
		public Expression Visiting(ConstantBool b) 
		{
			return b;
		}

		/// <summary>
		/// ConstantDouble visitor
		/// </summary>
		/// <param name="d">ConstantDouble</param>
		/// <returns>d</returns>
		public Expression Visiting(ConstantDouble d) 
		{
			return d;
		}

		/// <summary>
		/// IntToDouble visitor
		/// </summary>
		/// <param name="itd">IntToDouble</param>
		/// <returns>IntToDouble</returns>
		public Expression Visiting(IntToDouble itd) 
		{
			Expression intExpr = itd.IntExpression.Visit(this);
			if (intExpr != itd.IntExpression)
				itd.IntExpression = intExpr;
			return itd;
		}

		/// <summary>
		/// IfExpression visitor
		/// </summary>
		/// <param name="expr">IfExpression</param>
		/// <returns>IfExpression</returns>
		public Expression Visiting(IfExpression expr) 
		{
			Expression conditionExpr = expr.Condition.Visit(this);
			Expression ifTrueExpr = expr.IfTrue.Visit(this);
			Expression ifFalseExpr = expr.IfFalse.Visit(this);
			if (conditionExpr != expr.Condition)
				expr.Condition = conditionExpr;
			if (ifTrueExpr != expr.IfTrue)
				expr.IfTrue = ifTrueExpr;
			if (ifFalseExpr != expr.IfFalse)
				expr.IfFalse = ifFalseExpr;
			return expr;
		}

		/// <summary>
		/// WithExpression visitor
		/// </summary>
		/// <param name="expr">WithExpression</param>
		/// <returns>WithExpression</returns>
		public Expression Visiting(WithExpression expr) 
		{
			Expression valueExpr = expr.Value.Visit(this);
			Expression theExpr = expr.Expression.Visit(this);
			if (valueExpr != expr.Value)
				expr.Value = valueExpr;
			if (theExpr != expr.Expression)
				expr.Expression = theExpr;
			return expr;
		}

		/// <summary>
		/// UnaryMinusExpression visitor
		/// </summary>
		/// <param name="expr">UnaryMinusExpression</param>
		/// <returns>UnaryMinusExpression</returns>
		public Expression Visiting(UnaryMinusExpression expr)
		{
			Expression argumentExpr = expr.Argument.Visit(this);
			if (argumentExpr != expr.Argument)
				expr.Argument = argumentExpr;

			return expr;
		}

		/// <summary>
		/// NotExpression visitor
		/// </summary>
		/// <param name="expr">NotExpression</param>
		/// <returns>NotExpression</returns>
		public Expression Visiting(NotExpression expr)
		{
			Expression argumentExpr = expr.Argument.Visit(this);
			if (argumentExpr != expr.Argument)
				expr.Argument = argumentExpr;

			return expr;
		}

		/// <summary>
		/// ArithmeticExpression visitor
		/// </summary>
		/// <param name="expr">ArithmeticExpression</param>
		/// <returns>ArithmeticExpression</returns>
		public Expression Visiting(ArithmeticExpression expr) 
		{
			Expression lhs = expr.Argument1.Visit(this);
			Expression rhs = expr.Argument2.Visit(this);
			if (lhs != expr.Argument1)
				expr.Argument1 = lhs;
			if (rhs != expr.Argument2)
				expr.Argument2 = rhs;
			return expr;
		}

		/// <summary>
		/// LogicExpression visitor
		/// </summary>
		/// <param name="expr">LogicExpression</param>
		/// <returns>LogicExpression</returns>
		public Expression Visiting(LogicExpression expr) 
		{
			Expression lhs = expr.Argument1.Visit(this);
			Expression rhs = expr.Argument2.Visit(this);
			if (lhs != expr.Argument1)
				expr.Argument1 = lhs;
			if (rhs != expr.Argument2)
				expr.Argument2 = rhs;
			return expr;
		}
		/// <summary>
		/// FunctionCallOrIndexedAccess visitor
		/// </summary>
		/// <param name="expr">FunctionCallOrIndexedAcess</param>
		/// <returns>FunctionCallOrIndexedAcess</returns>
		public Expression Visiting(FunctionCallOrIndexedAccess expr)
		{
			// A direct this(0) call becomes NaN without visiting its children; every other call or
			// index has its callee and each argument visited and replaced in place. Only the
			// literal integer 0 matches, so this(1) or this(0.0) or this((0)) with a non-integer
			// constant stays as written.
			if (expr.Parameters.Length == 1
				&& expr.Parameters[0] is ConstantInteger
				&& ((ConstantInteger)expr.Parameters[0]).Value == 0
				&& expr.Expression is Identifier
				&& ((Identifier)expr.Expression).Name == "this"
			)
				return new ConstantDouble(double.NaN, expr.SourceLocation);

			Expression leftExpr = expr.Expression.Visit(this);
			if (leftExpr != expr.Expression)
				expr.Expression = leftExpr;

			Expression[] parameters = new Expression[expr.Parameters.Length];
			for (int i = 0; i < expr.Parameters.Length; i++)
			{
				parameters[i] = expr.Parameters[i].Visit(this);
				if (parameters[i] != expr.Parameters[i])
					expr.Parameters[i] = parameters[i];
			}

			return expr;
		}
		#endregion

	} // class NanTransformer
} // namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite
