/*
 * Immutable outcome of validating a symbol or expression. It is one of: Ok, with both flags false
 * and an empty message; an error with a message and column; a warning with column 0; or an error
 * that marks an expression in the old format. Only the static members create values.
 */
namespace DalleZo.Avalanche.ExpressionFunctions
{
	/// <summary>
	/// Expression Validation Result.
	/// </summary>
	public struct InputValidationResult
	{
		public readonly static InputValidationResult Ok = new InputValidationResult(false);

		private InputValidationResult(bool dummy)
		{
			IsError =  IsWarning = false;
			Message = "";
			Column = 0;
			IsExpressionInOldFormat = false;
		}

		private InputValidationResult(bool isError, string message, int column)
		: this (isError, message, column, false)
		{
		}

		private InputValidationResult(bool isError, string message, int column, bool isExpressionInOldFormat)
		{
			IsError =  isError;
			// Results built here are exactly one of error or warning; only Ok has neither flag
			// set.
			IsWarning = !isError;
			Message = message;
			Column = column;
			IsExpressionInOldFormat = isExpressionInOldFormat;
		}

		public static InputValidationResult Error(string message, int column)
		{
			return new InputValidationResult(true, message, column);
		}
		public static InputValidationResult Warning(string message)
		{
			return new InputValidationResult(false, message, 0);
		}

		public static InputValidationResult ErrorExpressionInOldFormat(string message, int column)
		{
			return new InputValidationResult(true, message, 0, true);
		}

		public readonly bool IsError;
		public readonly bool IsWarning;
		public readonly string Message;
		public readonly int Column;
		public readonly bool IsExpressionInOldFormat;
	}
}
