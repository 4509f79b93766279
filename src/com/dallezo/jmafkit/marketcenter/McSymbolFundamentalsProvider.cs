/*
 * Caches a fixed set of fundamental fields per symbol and hands them out, fetching them from the
 * session's active records when the cache lacks a usable value. GetValueFor reads the cache first,
 * then the session's category lookup, then a live active record; if the record has no usable value
 * yet, the record is kept pending and the caller's listener is queued. The record's field-change
 * and status callbacks later fill the cache, post the queued listeners onto the message queue and
 * dispose the record. Pending records are tracked in two maps, symbol to record and record to
 * symbol, which ProcessSymbol clears.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter
{
	using DalleZo.Utility;
	using com.dallezo.jmaf;
	using com.dallezo.jmaf.symbolfundamentals;
	using com.dallezo.jmaf.tuple;

	public class McSymbolFundamentalsProvider : SymbolFundamentalsProvider, ActiveRecordListener, StatusListener
	{
		/// <summary>
		/// Record status that means the symbol does not exist; such a record yields the default
		/// values instead of its fields.
		/// </summary>
		private const int STATUS_MISSING = 2;

		private McSession mySession;
		/// <summary>
		/// Cached field values per symbol; a symbol is present only after FillValueMap has run for
		/// it, which is what AreFundamentalsAvailable tests.
		/// </summary>
		private Dictionary<string, Dictionary<object, object>> mySymbolInfoMap = new Dictionary<string, Dictionary<object, object>>();
		private Dictionary<string, ActiveRecord> mySymbolToPendingRecordsMap = new Dictionary<string, ActiveRecord>();
		private Dictionary<ActiveRecord, string> myPendingRecordToSymbol = new Dictionary<ActiveRecord, string>();
		/// <summary>
		/// Listeners waiting per symbol; a key here means a fetch is already in progress, so later
		/// callers only add their listener.
		/// </summary>
		private Dictionary<string, List<SymbolFundamentalsListener>> myPendingRequests = new Dictionary<string, List<SymbolFundamentalsListener>>();

		private class FundamentalField
		{
			internal ActiveField Field;
			internal object DefaultValue;

			internal FundamentalField(ActiveField field, object defaultValue)
			{
				Field = field;
				DefaultValue = defaultValue;
			}
		}

		/// <summary>
		/// Fields copied into the cache by FillValueMap, each with the value stored when the
		/// record's status is missing.
		/// </summary>
		private static readonly FundamentalField[] ourSupportedFields = new FundamentalField[]
		{
			new FundamentalField(StandardActiveFields.CATEGORY, StandardActiveFields.CATEGORY_UNDEFINED),
			new FundamentalField(StandardActiveFields.CATEGORY_IF_EXPIRED, StandardActiveFields.CATEGORY_UNDEFINED),
			new FundamentalField(StandardActiveFields.EXCHANGE, null),
			new FundamentalField(StandardActiveFields.RESERVED_EXPORTABLE, null),
			new FundamentalField(StandardActiveFields.RESERVED_BLOCKED_LRT_FIELDS_FOR_EXPORT, new HashSet<ActiveField>()),
			new FundamentalField(McActiveRecord.RESERVED_ESIGNAL_KEY, ""),
			new FundamentalField(StandardActiveFields.ForwardRetSym, "")
		};

		public McSymbolFundamentalsProvider(McSession session)
		{
			mySession = session;
		}

		/// <summary>
		/// Starts a fetch only for symbols not yet cached, asking for EXCHANGE so that the record
		/// lookup and listener registration in GetValueFor run.
		/// </summary>
		public virtual void RequestSymbolFundamentalsFor( string symbol, SymbolFundamentalsListener symbolFundamentalsListener)
		{
			if (!AreFundamentalsAvailable(symbol))
			{
				GetValueFor(symbol, StandardActiveFields.EXCHANGE, symbolFundamentalsListener, true);

			}
		}


		public virtual int GetIntValueFor( string symbol, ActiveField field,SymbolFundamentalsListener symbolFundamentalsListener, bool requestIfMissing)
		{
			return (int)GetValueFor(symbol, field, symbolFundamentalsListener, requestIfMissing);
		}

		/// <summary>
		/// Replaces any earlier map for the symbol, copying every supported field, or its default
		/// when the record status is missing.
		/// </summary>
		private void FillValueMap( string symbol,  ActiveRecord record)
		{
			var valueMap = new Dictionary<object, object>();
			mySymbolInfoMap[symbol] = valueMap;
			int recordStatus = record.Status;
			foreach (FundamentalField field in ourSupportedFields)
			{
				valueMap[field.Field] = recordStatus != STATUS_MISSING ? record.ReadField(field.Field) : field.DefaultValue;
			}
		}

		/// <summary>
		/// Fallback returned when no usable value exists: CATEGORY_UNDEFINED for the two category
		/// fields, null for every other field.
		/// </summary>
		private object DefaultValue(ActiveField field)
		{
			if (field == StandardActiveFields.CATEGORY || field == StandardActiveFields.CATEGORY_IF_EXPIRED)
			{
				return StandardActiveFields.CATEGORY_UNDEFINED;
			}

			return null;
		}

		public virtual int GetIntValueFor(string symbol, ActiveField field)
		{
			return GetIntValueFor(symbol, field, null, false);
		}


		/// <summary>
		/// Returns the cached value when usable, otherwise tries the session's category lookup and
		/// then a live active record, registering the listener so it is told once the symbol's
		/// fundamentals arrive.
		/// </summary>
		public virtual object GetValueFor(string symbol, ActiveField field, SymbolFundamentalsListener symbolFundamentalsListener, bool requestIfMissing)
		{
			// After Dispose the session is null, so only defaults are returned.
			if (mySession == null)
			{
				return DefaultValue(field);
			}

			object value = null;
			Dictionary<object, object> valueMap = mySymbolInfoMap.ContainsKey(symbol) ? mySymbolInfoMap[symbol] : null;
			if (valueMap != null)
			{
				value = valueMap.ContainsKey(field) ? valueMap[field] : null;
			}

			// empty strings are possible so don't check just for null here:
			bool found = value != null && ((value is int && (int)value != int.MinValue) || (value is string && (field == StandardActiveFields.ForwardRetSym || field == McActiveRecord.RESERVED_ESIGNAL_KEY || !string.IsNullOrEmpty((string)value))));
			if (!found)
			{
				ActiveRecordSession session;
				// With no request pending for this symbol, a new fetch is started; otherwise the
				// listener simply joins the pending list.
				if (!myPendingRequests.ContainsKey(symbol))
				{
					// Category fields can be answered directly by the session without opening a
					// record.
					if (field == StandardActiveFields.CATEGORY || field == StandardActiveFields.CATEGORY_IF_EXPIRED)
					{
						value = mySession.GetSymbolCategory(symbol);
						found = value != null && (value is int && !((int)value == int.MinValue));
					}

					if (!found)
					{
						lock (myPendingRequests)
						{
							List<SymbolFundamentalsListener> list = myPendingRequests.ContainsKey(symbol) ? myPendingRequests[symbol] : null;
							if (list == null)
							{
								list = new List<SymbolFundamentalsListener>();
								myPendingRequests[symbol] = list;
							}
							if (symbolFundamentalsListener != null && !list.Contains(symbolFundamentalsListener))
							{
								list.Add(symbolFundamentalsListener);
							}
						}
						session = mySession;
						if (session != null)
						{
							 ActiveRecord record = session.GetActiveRecordFor(new RawSymbolName(symbol), true);
							if (record != null)
							{
								// The symbol does not exist, so the record is released at once and
								// waiting listeners are told right away.
								if (record.Status == STATUS_MISSING)
								{
									record.Dispose();
									NotifyAndRemoveListeners(symbol);
								}
								else
								{
									value = record.ReadField(field);
									// empty strings are possible so don't check just for null here:
									found = value != null && ((value is int && (int)value != int.MinValue) || (value is string && (field == StandardActiveFields.ForwardRetSym || field == McActiveRecord.RESERVED_ESIGNAL_KEY || !string.IsNullOrEmpty((string)value))));
									if (found)
									{
										// The record already holds the field, so the whole cache
										// entry is filled from it and the record is no longer
										// needed.
										FillValueMap(symbol, record);
										record.Dispose();
									}
									else
									{
										// Not yet filled: keep the record and listen for field and
										// status changes, which end in ProcessSymbol.
										mySymbolToPendingRecordsMap[symbol] = record;
										myPendingRecordToSymbol[record] = symbol;
										record.AddActiveRecordListener(this);
										record.AddStatusListener(this);
									}
								}
							}
						}
					}
				}
				else
				{
					lock (myPendingRequests)
					{
						List<SymbolFundamentalsListener> listener = myPendingRequests[symbol];
						if (listener != null && symbolFundamentalsListener != null && !listener.Contains(symbolFundamentalsListener))
						{
							listener.Add(symbolFundamentalsListener);
						}
					}
				}

				// empty strings are possible so don't check just for null here:
				found = value != null && ((value is int && (int)value != int.MinValue) || (value is string && (field == StandardActiveFields.ForwardRetSym || field == McActiveRecord.RESERVED_ESIGNAL_KEY || !string.IsNullOrEmpty((string)value))));
				// Any value found on this call releases the symbol's waiting listeners before it
				// is returned.
				if (found)
				{

					NotifyAndRemoveListeners(symbol);
					return value;
				}
			}
			else
			{
				return value;
			}

			return DefaultValue(field);
		}

		public virtual object GetValueFor(string symbol, ActiveField field)
		{
			return GetValueFor(symbol, field, null, false);
		}

		public virtual bool AreFundamentalsAvailable(string symbol)
		{
			if (mySymbolInfoMap.ContainsKey(symbol))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes the symbol's listener list under the lock and posts the callbacks to the message
		/// queue, so listeners run later and outside the lock.
		/// </summary>
		private void NotifyAndRemoveListeners(string symbol)
		{
			lock (myPendingRequests)
			{
				List<SymbolFundamentalsListener> list = myPendingRequests.ContainsKey(symbol) ? myPendingRequests[symbol] : null;
				if (list != null)
				{
					myPendingRequests.Remove(symbol);
					MessageQueuePoster.Post(new Action(new RunnableAnonymousInnerClassHelper(this, symbol, list).Run));
				}
			}
		}

		private class RunnableAnonymousInnerClassHelper
		{
			private readonly McSymbolFundamentalsProvider outerInstance;

			private string symbol;
			private IList<SymbolFundamentalsListener> listeners;

			public RunnableAnonymousInnerClassHelper(McSymbolFundamentalsProvider outerInstance, string symbol, IList<SymbolFundamentalsListener> listeners)
			{
				this.outerInstance = outerInstance;
				this.symbol = symbol;
				this.listeners = listeners;
			}

			public virtual void Run()
			{
				foreach (SymbolFundamentalsListener fl in listeners)
				{
					fl.OnSymbolFundamentalsDiscovered(outerInstance, symbol);
				}
			}
		}

		public virtual void Dispose()
		{
			mySymbolInfoMap.Clear();
			mySession = null;
		}

		/// <summary>
		/// The old symbol is read before ProcessSymbol drops the record from the pending map; if
		/// the record's SYMBOL field now differs, both symbols are filled from it and notified.
		/// </summary>
		public virtual void OnFieldsChanged( ActiveRecord record,  ActiveField[] changedFields)
		{
			string oldSymbol = myPendingRecordToSymbol.ContainsKey(record) ? myPendingRecordToSymbol[record] : null;
			string newSymbol = (string) record.ReadField(StandardActiveFields.SYMBOL);
			if (newSymbol != null)
			{
				ProcessSymbol(record, newSymbol);
				if (oldSymbol != null)
				{
					if (!newSymbol.Equals(oldSymbol))
					{
						ProcessSymbol(record,oldSymbol);
					}
				}

			}
		}

		/// <summary>
		/// Fills the cache and releases listeners for the symbol; if the record was still pending
		/// under it, the record's unhooking and disposal are posted to the message queue instead of
		/// done inside the current callback.
		/// </summary>
		private void ProcessSymbol( ActiveRecord record,  string symbol)
		{
			if (symbol == null || record == null)
			{
				return;
			}

			FillValueMap(symbol, record);

			NotifyAndRemoveListeners(symbol);
			myPendingRecordToSymbol.Remove(record);
			if (mySymbolToPendingRecordsMap.ContainsKey(symbol))
			{
				mySymbolToPendingRecordsMap.Remove(symbol);
				MessageQueuePoster.Post(new Action<ActiveRecord>(DisposeRecordLater), new object[]{record});
			}
		}

		private void DisposeRecordLater(ActiveRecord record)
		{
			record.RemoveActiveRecordListener(this);
			record.RemoveStatusListener(this);
			record.Dispose();
		}

		public virtual void OnConnectedToSource( StatusSource source, int sourceStatus)
		{

		}

		public virtual void OnDisconnectedFromSource( StatusSource source, int sourceStatus)
		{

		}

		/// <summary>
		/// A record that turns out missing still completes its fetch: ProcessSymbol then fills the
		/// cache with defaults, because FillValueMap checks the status.
		/// </summary>
		public virtual void OnStatusChanged( StatusSource source, int oldStatus, int newStatus)
		{
			if (newStatus == STATUS_MISSING)
			{
				string symbol = myPendingRecordToSymbol.ContainsKey(source as ActiveRecord) ? myPendingRecordToSymbol[source as ActiveRecord] : null;
				if (symbol != null)
				{
					ActiveRecord record = mySymbolToPendingRecordsMap.ContainsKey(symbol) ? mySymbolToPendingRecordsMap[symbol] : null;
					ProcessSymbol(record, symbol);
				}
			}
		}
	}
}
