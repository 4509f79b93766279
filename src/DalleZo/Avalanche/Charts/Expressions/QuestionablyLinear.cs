using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Expressions;

using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// Implemented by objects that may or may not possess a linear operator.
	/// </summary>
	interface QuestionablyLinear
	{
		bool IsLinear { get; }
	}
}
