/*
 * Looks up a function by name and argument types, and reports whether aggregation modifiers apply.
 */
using System;

namespace DalleZo.Avalanche.Expressions
{
	public interface FunctionFinder
	{
		FunctionSearchResult FindMatchingFunction(string name, Type[] parameterTypes);

		bool IsAggregationModifiable { get; }
	}
}
