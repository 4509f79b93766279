namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	/// <summary>
	/// An expression that can reside on the right side of an assignment.
	/// </summary>
	public interface Expression
	{
		/// <summary>
		/// Calls Accept() on the ExpressionVisitor with itself as argument.
		/// (Part of the Visitor Pattern implementation.)
		/// </summary>
		/// <param name="visitor">The visitor instance.</param>
		/// <returns>The return of Accept().</returns>
		Expression Visit(ExpressionVisitor visitor);

		/// <summary>
		/// The source location is currently defined on all expressions.
		/// </summary>
		SourceLocation SourceLocation { get; }
	}

	/// <summary>
	/// Visitor pattern implementation for expressions. 
	/// Each class implementing Expression will call the appropriate member.
	/// </summary>
	public interface ExpressionVisitor
	{
		/// <summary>
		/// One overload per concrete expression class. Adding a new expression class means adding
		/// an overload here, which every visitor must then implement.
		/// </summary>
		Expression Visiting(Identifier id);
		Expression Visiting(ConstantEnum en);
		Expression Visiting(ConstantInteger i);
		Expression Visiting(ConstantBool b);
		Expression Visiting(ConstantDouble d);
		Expression Visiting(IntToDouble itd);
		Expression Visiting(IfExpression expr);
		Expression Visiting(WithExpression expr);
		Expression Visiting(UnaryMinusExpression expr);
		Expression Visiting(ArithmeticExpression expr);
		Expression Visiting(LogicExpression expr);
		Expression Visiting(FunctionCallOrIndexedAccess expr);
		Expression Visiting(VectorBounding expr);
		Expression Visiting(NotExpression expr);
	}
}
