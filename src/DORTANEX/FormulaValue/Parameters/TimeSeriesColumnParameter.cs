/*
 * Holds one time series as a list of records and gives formulas element-wise arithmetic between
 * two series, matching records by time. Records come from a lazily enumerated query or from an
 * existing list, and an optional second sequence of extension records continues past the main
 * items. Binary operators send both columns through AggregateColumns. That method appends the
 * extensions and merges the two sequences with Aggregate. When extensions were involved, it then
 * splits the result back into items and extension using MinTime and GetAllAtOrLaterThan. A record
 * with a null time acts as a scalar that is applied against every record of the other series.
 */
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using String = ExpressionEngine.Parameters.String;
using DateTime = System.DateTime;

namespace DORTANEX.FormulaValue.Parameters
{
	internal class TimeSeriesColumnParameter : Parameter<TimeSeriesColumnParameter>, IEnumerable<TimeSeriesRecord>, IParameter
	{
		/// <summary>
		/// Shared empty column, built on first use; the true flag makes Lazy's creation
		/// thread-safe.
		/// </summary>
		private static readonly Lazy<TimeSeriesColumnParameter> _null = new Lazy<TimeSeriesColumnParameter>(() => new TimeSeriesColumnParameter(Enumerable.Empty<TimeSeriesRecord>()), true);
		public static TimeSeriesColumnParameter Null => _null.Value;
		private readonly IEnumerable<TimeSeriesRecord> _queryItems;
		/// <summary>
		/// Cached items. The query given to the constructor is enumerated on the first Items read,
		/// and later reads reuse the read-only copy. Items stays null only when the column was
		/// built from a null source.
		/// </summary>
		private volatile IList<TimeSeriesRecord> _items;
		public IList<TimeSeriesRecord> Items
		{
			get
			{
				if (_items == null)
				{
					_items = _queryItems?.ToList().AsReadOnly();
				}
				return _items;
			}
		}

		public override object Value => this.Items;

		/// <summary>
		/// Count, the indexer and enumeration all go through Items, so any of them triggers the
		/// first enumeration of the query.
		/// </summary>
		public int Count => this.Items.Count;

		/// <summary>
		/// Emits the indexer under the metadata name MyItems instead of the default Item.
		/// </summary>
		[IndexerName("MyItems")]
		public TimeSeriesRecord this[int index] => this.Items[index];

		private readonly IEnumerable<TimeSeriesRecord> _queryExtensionValues;
		private volatile IList<TimeSeriesRecord> _extensionValues;
		/// <summary>
		/// Built once from the extension query when one was given. If the last item has no value
		/// and the first extension record has a different time, the list starts with that last
		/// item, followed by extension records. When _extensionCount is positive, the total is
		/// capped at that count: with 3, the list holds the last item and two extension records.
		/// Otherwise the query is copied as is. AggregateColumns later skips the first record of
		/// this list.
		/// </summary>
		public IList<TimeSeriesRecord> ExtensionValues
		{
			get
			{
				if(this._extensionValues is null && this._queryExtensionValues is not null)
				{
					var TemItems = this.Items;
					var lastIndex = TemItems?.Count - 1;
					if(lastIndex!=null && lastIndex>=0 && TemItems[lastIndex.Value].Value?.Value is null && _queryExtensionValues.FirstOrDefault()?.Time != TemItems[lastIndex.Value].Time)
					{
						var lst = new System.Collections.Generic.List<TimeSeriesRecord>() { TemItems[lastIndex.Value] };
						if (this._extensionCount > 0)
						{
							lst.AddRange(this._queryExtensionValues.Take(this._extensionCount - 1));
						}
						else
						{
							lst.AddRange(this._queryExtensionValues);
						}
						return _extensionValues = lst.AsReadOnly();
					}
					return _extensionValues = _queryExtensionValues?.ToList().AsReadOnly();
				}
				return _extensionValues;
			}
		}

		/// <summary>
		/// Passes -1 as the extension count, which leaves the extension list uncapped.
		/// </summary>
		public TimeSeriesColumnParameter(
			IEnumerable<TimeSeriesRecord> value, IEnumerable<TimeSeriesRecord> extensionValue) : this(value, extensionValue, -1)
		{
		}

		public TimeSeriesColumnParameter(IEnumerable<TimeSeriesRecord> value, IEnumerable<TimeSeriesRecord> extensionValue, int extensionCount) : this(value)
		{
			this._extensionCount = extensionCount;
			this._queryExtensionValues = extensionValue;
		}

		/// <summary>
		/// Zero or below means no cap on the extension list.
		/// </summary>
		private readonly int _extensionCount = -1;
		public TimeSeriesColumnParameter(IEnumerable<TimeSeriesRecord> value)
		{
			this._queryItems = value;
		}

		/// <summary>
		/// The given lists are stored without copying. No extension query is set, so
		/// ExtensionValues returns this list directly, without capping or prepending.
		/// </summary>
		public TimeSeriesColumnParameter(IList<TimeSeriesRecord> value, IList<TimeSeriesRecord> extensionValue) : this(value)
		{
			this._extensionValues = extensionValue;
		}

		public TimeSeriesColumnParameter(IList<TimeSeriesRecord> value)
		{
			this._items = value;
		}

		/// <summary>
		/// Wraps a single value as one record with a null time. Aggregate then combines that record
		/// with every record of the other column.
		/// </summary>
		public TimeSeriesColumnParameter(IParameter arg)
		{
			this._items = new System.Collections.Generic.List<TimeSeriesRecord>() { new TimeSeriesRecord(null, arg.Value) }.AsReadOnly();
		}

		#region IEnumerable<TimeSeriesRecord>
		public IEnumerator<TimeSeriesRecord> GetEnumerator()
		{
			return this.Items.GetEnumerator();
		}
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.Items.GetEnumerator();
		}
		#endregion IEnumerable<TimeSeriesRecord>

		/// <summary>
		/// Combines two columns record by record with func. If either column has extensions, each
		/// extension list minus its first record is appended after that column's items before
		/// merging. The merged sequence is then split at the earlier of the two last item times.
		/// Without extensions, the lazy merge becomes the new items.
		/// </summary>
		private static TimeSeriesColumnParameter AggregateColumns(TimeSeriesColumnParameter fstTS, TimeSeriesColumnParameter sndTS, Func<TimeSeriesRecord, TimeSeriesRecord, IParameter> func)
		{
			if (fstTS.ExtensionValues != null || sndTS.ExtensionValues != null)
			{
				var minTime = MinTime(fstTS, sndTS);
				var aggregate = Aggregate(
					(fstTS.ExtensionValues is null ? fstTS : fstTS.Concat(fstTS.ExtensionValues.Skip(1))),
					(sndTS.ExtensionValues is null ? sndTS : sndTS.Concat(sndTS.ExtensionValues.Skip(1))),
					func);
				if (minTime.HasValue)
				{
					var aggregateEnumerator = aggregate.GetEnumerator();
					if (aggregateEnumerator.MoveNext())
					{
						// Both calls advance one shared enumerator, so ToArray must finish the
						// items before the extension is read. A record equal to minTime ends up in
						// both: merged times 9, 8, 7, 6 with minTime 8 give items 9, 8 and
						// extension 8, 7, 6.
						var items = GetAllAtOrLaterThan(aggregateEnumerator, minTime.Value).ToArray();
						var extension = GetAllAtOrLaterThan(aggregateEnumerator, DateTime.MinValue).ToArray();
						return new TimeSeriesColumnParameter(items, extension);
					}
					else
					{
						// An empty merge gives an empty column without extension.
						return new TimeSeriesColumnParameter(Enumerable.Empty<TimeSeriesRecord>());
					}
				}
				// When neither column supplies a last item time, the whole merge, extensions
				// included, becomes the items.
				return new TimeSeriesColumnParameter(aggregate);
			}
			else
			{
				return new TimeSeriesColumnParameter(Aggregate(fstTS, sndTS, func));
			}
		}

		/// <summary>
		/// Expects both sequences ordered from latest to earliest time, since the later of two
		/// unmatched records is emitted first. If the first record of either side has a null time,
		/// that record is combined with every record of the other side, which keeps its own times.
		/// Otherwise records with equal times are combined with func. An unmatched record passes
		/// through unchanged, and once one side ends the rest of the other passes through.
		/// </summary>
		private static IEnumerable<TimeSeriesRecord> Aggregate(IEnumerable<TimeSeriesRecord> fst, IEnumerable<TimeSeriesRecord> snd, Func<TimeSeriesRecord, TimeSeriesRecord, IParameter> func)
		{
			var fstEnumerator = fst.GetEnumerator();
			var sndEnumerator = snd.GetEnumerator();

			if (fstEnumerator.MoveNext())
			{
				if (fstEnumerator.Current.Time is null)
				{
					// With a null-time first record and an empty second side, nothing is yielded.
					while (sndEnumerator.MoveNext())
					{
						yield return new TimeSeriesRecord(sndEnumerator.Current.Time, func(fstEnumerator.Current, sndEnumerator.Current));
					}
				}
				else
				{
					if (sndEnumerator.MoveNext())
					{
						if (sndEnumerator.Current.Time is null)
						{
							do
							{
								yield return new TimeSeriesRecord(fstEnumerator.Current.Time, func(fstEnumerator.Current, sndEnumerator.Current));
							}
							while (fstEnumerator.MoveNext());
						}
						else
						{
							// Example: first times 5, 3 and second times 5, 4 yield 5 combined,
							// then 4 and 3 unchanged.
							while (true)
							{
								var fstTime = fstEnumerator.Current.Time;
								var sndTime = sndEnumerator.Current.Time;
								if (fstTime.Equals(sndTime))
								{
									yield return new TimeSeriesRecord(fstEnumerator.Current.Time, func(fstEnumerator.Current, sndEnumerator.Current));
									if (fstEnumerator.MoveNext())
									{
										if (sndEnumerator.MoveNext())
										{
											continue;
										}
										else
										{
											do
											{
												yield return fstEnumerator.Current;
											}
											while (fstEnumerator.MoveNext());
										}
									}
									else
									{
										while (sndEnumerator.MoveNext())
										{
											yield return sndEnumerator.Current;
										}
									}
								}
								else if (fstTime > sndTime)
								{
									yield return fstEnumerator.Current;
									if (fstEnumerator.MoveNext())
									{
										continue;
									}
									else
									{
										do
										{
											yield return sndEnumerator.Current;
										}
										while (sndEnumerator.MoveNext());
									}
								}
								else
								{
									yield return sndEnumerator.Current;
									if (sndEnumerator.MoveNext())
									{
										continue;
									}
									else
									{
										do
										{
											yield return fstEnumerator.Current;
										}
										while (fstEnumerator.MoveNext());
									}
								}
								break;
							}
						}
					}
					else
					{
						do
						{
							yield return fstEnumerator.Current;
						}
						while (fstEnumerator.MoveNext());
					}
				}
			}
			else
			{
				while (sndEnumerator.MoveNext())
				{
					yield return sndEnumerator.Current;
				}
			}
		}
		/// <summary>
		/// Returns the earlier of the two last item times: 10:00 and 09:00 give 09:00. A column
		/// with no items or a null last time is ignored, and the result is null only if neither
		/// column supplies a time.
		/// </summary>
		private static DateTime? MinTime(TimeSeriesColumnParameter fst, TimeSeriesColumnParameter snd)
		{
			DateTime? result = fst.Items.Count > 0 ? fst.Items[fst.Items.Count - 1].Time : null;
			if (snd.Items.Count > 0 && snd.Items[snd.Items.Count - 1].Time is DateTime sndLastTime && (result == null || result?.CompareTo(sndLastTime) > 0))
			{
				result = sndLastTime;
			}
			return result;
		}

		/// <summary>
		/// Starts at the enumerator's current record, so the caller must already have moved onto
		/// one. Null-time or later records are yielded. A record equal to dateTime is yielded and
		/// ends the run, while an earlier record ends it unyielded. The enumerator stays on the
		/// stopping record, so the next call begins with it.
		/// </summary>
		private static IEnumerable<TimeSeriesRecord> GetAllAtOrLaterThan(IEnumerator<TimeSeriesRecord> iterator, DateTime dateTime)
		{
			// Take item while time >= dateTime
			do
			{
				if (iterator.Current.Time is null || iterator.Current.Time > dateTime)
				{
					yield return iterator.Current;
				}
				else
				{
					if (iterator.Current.Time == dateTime)
					{
						yield return iterator.Current;
					}
					break;
				}
			}
			while (iterator.MoveNext());
		}

		/// <summary>
		/// Per-record operators apply the matching IParameter operation to the two values, with
		/// this column's value on the left.
		/// </summary>
		private static IParameter Add(TimeSeriesRecord fst, TimeSeriesRecord snd)
		{
			return fst.Value.Add(snd.Value);
		}

		public override TimeSeriesColumnParameter Add(TimeSeriesColumnParameter addend)
		{
			return AggregateColumns(this, addend, Add);
		}
		
		private static IParameter Sub(TimeSeriesRecord fst, TimeSeriesRecord snd)
		{
			return fst.Value.Subtract(snd.Value);
		}

		/// <summary>
		/// Operand order is kept, so Subtract and Divide compute this column minus, or divided by,
		/// the other at each matched time.
		/// </summary>
		public override TimeSeriesColumnParameter Subtract(TimeSeriesColumnParameter subtrahend)
		{
			return AggregateColumns(this, subtrahend, Sub);
		}

		private static IParameter Mul(TimeSeriesRecord fst, TimeSeriesRecord snd)
		{
			return fst.Value.Multuply(snd.Value);
		}

		public override TimeSeriesColumnParameter Multuply(TimeSeriesColumnParameter factor)
		{
			return AggregateColumns(this, factor, Mul);
		}

		private static IParameter Div(TimeSeriesRecord fst, TimeSeriesRecord snd)
		{
			return fst.Value.Divide(snd.Value);
		}
		
		public override TimeSeriesColumnParameter Divide(TimeSeriesColumnParameter divisor)
		{
			return AggregateColumns(this, divisor, Div);
		}

		/// <summary>
		/// Scales every item and, when present, every extension record by coef, keeping the times.
		/// The extension goes through the uncapped query constructor, so its getter rules apply
		/// again on read.
		/// </summary>
		public override IParameter Multuply(long coef)
		{
			if(this.ExtensionValues is null)
			{
				return new TimeSeriesColumnParameter(this.Items.Select(it => new TimeSeriesRecord(it.Time, it.Value.Multuply(coef))));
			}
			return new TimeSeriesColumnParameter(this.Items.Select(it => new TimeSeriesRecord(it.Time, it.Value.Multuply(coef))), this.ExtensionValues.Select(it => new TimeSeriesRecord(it.Time, it.Value.Multuply(coef))));
		}

		/// <summary>
		/// An Integer identifier returns the value of the record at that position, not the record
		/// itself. Any other identifier returns the whole column.
		/// </summary>
		public override IParameter ElementAt(IParameter identifier)
		{
			if (identifier.TryCast(out Integer intIdentifier))
			{
				return this.Items[(int)intIdentifier].Value;
			}
			return this;
		}

		public override String ToStringParameter()
		{
			return (String)this.ToString();
		}
		/// <summary>
		/// Lists the records one per line inside brackets, giving [] when Items is null.
		/// </summary>
		public override string ToString()
		{
			return $"[{(this.Items != null ? string.Join(Environment.NewLine, this.Items.Select(it => it.ToString())) : string.Empty)}]";
		}

		/// <summary>
		/// Rebuilds every record from its time and value, carrying extensions only when present.
		/// The copy goes in through the uncapped query constructor, so its ExtensionValues getter
		/// applies its rules to the copied records.
		/// </summary>
		public TimeSeriesColumnParameter Clone()
		{
			return new TimeSeriesColumnParameter(
				Items.Select(it => new TimeSeriesRecord(it.Time, it.Value)),
				ExtensionValues?.Select(it => new TimeSeriesRecord(it.Time, it.Value)));
		}

		IParameter IParameter.Clone()
		{
			return Clone();
		}
	}
}
