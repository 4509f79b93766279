/*
 * Hands out one shared SingleDayHistoricRecord per symbol and day through a process-wide instance.
 * Initialize or InitializeIfNeeded must create that instance before Instance returns non-null. A
 * repeat request for the same normalized key reuses the cached record with its ref count raised.
 * When a record reports its disposal, the factory drops it from the cache and keeps its non-NaN
 * value, so a later request for that key builds the record from the stored number through the
 * constructor that takes no kit.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;


namespace DalleZo.Avalanche.SingleDayHistoricRecord
{
	using SnapshotSupport;
	using DalleZo.Utility;

	public class SingleDayHistoricRecordFactory
	{
		public static void Initialize(Kit kit)
		{
			ourFactory = new SingleDayHistoricRecordFactory(kit);
		}

		public static void InitializeIfNeeded(Kit kit)
		{
			if (ourFactory == null)
			{
				Initialize(kit);
			}
		}

		public static void Deinitialize()
		{
			if (ourFactory != null)
			{
				ourFactory = null;
			}
		}

		private static SingleDayHistoricRecordFactory ourFactory;
		private Kit myKit;
		
		public static SingleDayHistoricRecordFactory Instance
		{
			get
			{
				return ourFactory;
			}
		}

		private Dictionary<String, SingleDayHistoricRecord>	myHistoricRecords = new Dictionary<String, SingleDayHistoricRecord>();
		private Dictionary<String, double>			myHistoricValues = new Dictionary<String, double>();

		private SingleDayHistoricRecordFactory(Kit kit)
		{
			myKit = kit;
		}

		public SingleDayHistoricRecord GetSingleDayHistoricRecordFor(SymbolName symbol, DateTime forWhen)
		{
			// The key is the trimmed, upper-cased decoded symbol, an underscore, then the time's
			// ticks; a decoded symbol of " ibm " gives "IBM_" followed by the ticks, and a time
			// Value.IsDefined rejects leaves just "IBM_".
			string key = symbol.Decoded.Trim().ToUpperInvariant() + "_" + (Value.IsDefined(forWhen) ? forWhen.Ticks.ToString() : "");
			if (myHistoricRecords.ContainsKey(key))
			{
				SingleDayHistoricRecord histRecord = myHistoricRecords[key];
				histRecord.IncrementRefCount();
				return histRecord;
			}

			// Reached only when no live record exists for the key; the new record is cached but,
			// unlike the cached path, not ref-incremented here.
			if (myHistoricValues.ContainsKey(key))
			{
				SingleDayHistoricRecord histRecord = new SingleDayHistoricRecord(symbol, forWhen, key, myHistoricValues[key]);
				myHistoricRecords.Add(key, histRecord);
				return histRecord;
			}

			SingleDayHistoricRecord hist = new SingleDayHistoricRecord(myKit, symbol, forWhen, key);
			myHistoricRecords.Add(key, hist);
			return hist;
		}

		internal void OnHistoricRecordDisposed(String key, double refValue)
		{
			// NaN is not stored and an existing stored value is not overwritten, so the first
			// non-NaN value for a key is the one later records start from; stored values are never
			// removed.
			if(!Double.IsNaN(refValue))
            {
				if(!myHistoricValues.ContainsKey(key))
				{
					myHistoricValues[key] = refValue;
                }
			}
			myHistoricRecords.Remove(key);
		}
	}
}
