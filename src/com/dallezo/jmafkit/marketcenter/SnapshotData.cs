/*
 * Pairs a symbol with its quote field values; the dictionary is stored by reference, not copied.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Domain class represending Quotes response
	/// </summary>
	public sealed class SnapshotData
	{
		public readonly string Symbol;
		public readonly Dictionary<ActiveField, object> Values;

		public SnapshotData(string symbol, Dictionary<ActiveField, object> values)
		{
			Symbol = symbol;
			Values = values;
		}
	}
}
