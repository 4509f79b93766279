/*
 * Describes an enumerable collection of expression functions looked up by name, which can add one
 * function or merge a whole set, with isOverride defaulting to false.
 */
using System.Collections.Generic;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
	public interface IExpFunctionSet : IEnumerable<IExpFunction>
	{
		int Count { get; }

		IExpFunction Get(string functionName);

		bool Add(IExpFunction function, bool isOverride = false);

		bool Add(IExpFunctionSet functionSet, bool isOverride = false);
	}
}
