/*
 * Rewrites expression text through ExpressionLexer, using a symbol checker built from the kit when
 * the kit implements SymbolValidityCheckerFactory, otherwise from null. The two methods differ
 * only in which lexer routine they call.
 */
using DalleZo.Utility;

using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Avalanche.ExpressionFunctions
{
	/// <summary>
	/// Converts old format expressions into new format exressions.
	/// </summary>
	public class ExpressionConverter
	{
		public static string UpdateExpression(string expression, Kit kit)
		{
			SymbolValidityChecker symbolValidityChecker = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);

			return ExpressionLexer.UpdateExpression(expression, symbolValidityChecker);
		}

		public static string ConvertExpression(string expression, Kit kit)
		{
			SymbolValidityChecker symbolValidityChecker = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);

			return ExpressionLexer.ConvertExpression(expression, symbolValidityChecker);
		}
	}
}
