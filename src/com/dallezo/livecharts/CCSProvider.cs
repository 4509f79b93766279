/*
 * Keeps a cache of string field values for each symbol, fetched by form POST from a server, and
 * answers reads from that cache while a background thread fills it in. Each read registers its
 * symbol, field and listener under myLock, and queues a symbol or field it has not seen before.
 * The CCSRunner thread copies those queues under the lock, calls the server without holding it,
 * and merges the reply back under the lock. Listeners are then notified through the message queue.
 * On each ordinary cycle the runner refreshes fields that are due, grouped by refresh interval,
 * and evicts fields and symbols that have sat idle too long.
 */
using CommonUtility;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using RenviRio;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;

namespace com.dallezo.livecharts
{
	/// <summary>
	/// The constructor starts the runner thread, so every collection must exist before
	/// InitAndStartRunner is called. The readers and the runner share all the maps below, and they
	/// touch them only while holding myLock.
	/// </summary>
	public class CCSProvider : AdditionalRecordFieldValuesProvider, IDisposable
	{
		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(CCSProvider));

		/// <summary>
		/// Set in UTC by the addition path, and only when a reply carries a non-empty retrieved
		/// stamp. It stays MinValue until that happens.
		/// </summary>
		public DateTime LastReceivedTime = DateTime.MinValue;

		private ActiveField[] myProvidedFields;
		private IDictionary<int, ActiveField> myOrdinalToFieldMap;
		private Dictionary<string, string> myLoginParams;
		private Dictionary<string, string> mySessionParams;
		private long myTimeOut;
		/// <summary>
		/// Starts at 60 and is lowered to the smallest Refresh among CCSField entries, so it never
		/// ends above 60.
		/// </summary>
		private int myTimeoutsToWaitForRefresh = 60;
		/// <summary>
		/// Together with the max quotient, this bounds the random multiplier applied to myTimeOut
		/// after a failed retrieval.
		/// </summary>
		private int myExceptionalTimeOutMinQuot;
		private int myExceptionalTimeOutMaxQuot;
		private Random myRandom;
		/// <summary>
		/// Milliseconds, compared against TimeSpan.TotalMilliseconds when deciding whether a field
		/// or symbol is idle.
		/// </summary>
		private long myTimeToLive;
		/// <summary>
		/// The idle limit for symbol eviction, which allows time for the slowest-refreshing field
		/// on top of the time to live.
		/// </summary>
		private long myMaximumTimeToLive;
		private int myMaximumTimeoutsToWaitForRefresh;
		private readonly Object myLock = new Object();
		private readonly Object myDummyLock = new Object();
		private CCSProvider.CCSRunner myRunner;
		/// <summary>
		/// Symbols that have already had their first fetch. Symbols still waiting for it sit in
		/// myNewSymbols, and a symbol is never in both.
		/// </summary>
		private HashSet<string> mySymbols;
		private Dictionary<string, HashSet<ActiveRecordListener>> mySymbolListeners;
		private Dictionary<string, DateTime> myLastTimeSymbolAccessed;
		/// <summary>
		/// Fields that have already had their first fetch. Those still waiting sit in myNewFields,
		/// and the two never overlap.
		/// </summary>
		private HashSet<ActiveField> myFields;
		private Dictionary<ActiveField, DateTime> myLastTimeFieldAccessed;
		/// <summary>
		/// The cycle number at which each field is next due for a refresh.
		/// </summary>
		private Dictionary<ActiveField, int> myCyclesScheduledForUpdate;
		/// <summary>
		/// The server's retrieved stamp from the last refresh of each field, sent back as
		/// lastUpdated. An empty string asks for full values.
		/// </summary>
		private Dictionary<ActiveField, string> myLastTimeUpdatedFromServer;
		/// <summary>
		/// Raw server strings for each symbol and field. The Read methods parse them on demand.
		/// </summary>
		private Dictionary<string, Dictionary<ActiveField, string>> myFieldValues;
		/// <summary>
		/// For each symbol, a field maps to true while its first fetch is outstanding and to false
		/// once FinishUpdate has covered it.
		/// </summary>
		private Dictionary<string, Dictionary<ActiveField, bool>> myPendingInitialUpdates;
		private HashSet<string> myNewSymbols;
		private HashSet<ActiveField> myNewFields;
		/// <summary>
		/// Counts refresh cycles. A loop pass that handled additions does not advance it.
		/// </summary>
		private int myCurrentCycle;
		private int myCyclesToSkipBetweenSymbolDeletions = 20;
		/// <summary>
		/// The cycle at or after which the next symbol eviction sweep runs.
		/// </summary>
		private int myScheduledSymbolDeletionCycle;
		/// <summary>
		/// Reads of longer symbols return an undefined value before anything is registered.
		/// </summary>
		private const int MAX_SYMBOL_LENGTH = 31;

		public CCSProvider(Dictionary<string, string> sessionParams, Dictionary<string, string> loginParams,
	ActiveField[] providedFields, long timeOut, int excTimeOutMinQ, int excTimeOutMaxQ, long timeToLive,
	int cyclesToSkipBetweenSymbolDeletions)
		{
			myLoginParams = loginParams;
			mySessionParams = sessionParams;
			myTimeOut = timeOut;
			myExceptionalTimeOutMinQuot = excTimeOutMinQ;
			myExceptionalTimeOutMaxQuot = excTimeOutMaxQ;
			myRandom = new Random();
			myTimeToLive = timeToLive;
			myCyclesToSkipBetweenSymbolDeletions = cyclesToSkipBetweenSymbolDeletions;

			myProvidedFields = providedFields;
			myOrdinalToFieldMap = new Dictionary<int, ActiveField>();
			foreach (var field in myProvidedFields)
			{
				// Server replies name fields by ordinal, and this map decodes them. If two fields
				// share an ordinal, the later one wins.
				myOrdinalToFieldMap[field.Ordinal] = field;
			}
			foreach (var field in myProvidedFields)
			{
				if (field is CCSField)
				{
					var ccsField = (CCSField)field;
					// Refresh is counted in runner cycles, each one wait of myTimeOut.
					if (ccsField.Refresh < myTimeoutsToWaitForRefresh)
					{
						myTimeoutsToWaitForRefresh = ccsField.Refresh;
					}
					if (ccsField.Refresh > myMaximumTimeoutsToWaitForRefresh)
					{
						myMaximumTimeoutsToWaitForRefresh = ccsField.Refresh;
					}
				}
			}
			// Example: a time to live of 60000, a largest Refresh of 10 and a timeout of 1000 give
			// 70000 ms.
			myMaximumTimeToLive = myTimeToLive + (myMaximumTimeoutsToWaitForRefresh * myTimeOut);

			mySymbols = new HashSet<string>();
			mySymbolListeners = new Dictionary<string, HashSet<ActiveRecordListener>>();
			myLastTimeSymbolAccessed = new Dictionary<string, DateTime>();

			myFields = new HashSet<ActiveField>();
			myLastTimeFieldAccessed = new Dictionary<ActiveField, DateTime>();

			myCyclesScheduledForUpdate = new Dictionary<ActiveField, int>();
			myLastTimeUpdatedFromServer = new Dictionary<ActiveField, string>();
			myFieldValues = new Dictionary<string, Dictionary<ActiveField, string>>();
			myPendingInitialUpdates = new Dictionary<string, Dictionary<ActiveField, bool>>();

			myNewSymbols = new HashSet<string>();
			myNewFields = new HashSet<ActiveField>();
			myCurrentCycle = 0;
			// The first symbol sweep therefore happens only after that many cycles have passed.
			myScheduledSymbolDeletionCycle = myCyclesToSkipBetweenSymbolDeletions;

			InitAndStartRunner();
		}

		private void InitAndStartRunner()
		{
			myRunner = new CCSRunner(this);
			Thread thread = new Thread(new ThreadStart(myRunner.Run));
			// As a background thread it does not keep the process alive on shutdown.
			thread.IsBackground = true;
			thread.Name = "CCS";
			thread.Start();
		}

		public virtual void Dispose()
		{
			// Only raises the runner's flag. The loop sees it at its next check, which may come
			// after the current wait has ended.
			myRunner.Done();
		}

		/// <summary>
		/// Creates an empty set on first use. It takes myLock itself because the notifier calls it
		/// from the message queue thread, and the lock is reentrant for callers that already hold
		/// it.
		/// </summary>
		private HashSet<ActiveRecordListener> GetListenersFor(string symbol)
		{
			lock (myLock)
			{
				var listeners = mySymbolListeners.ContainsKey(symbol) ? mySymbolListeners[symbol] : null;
				if (listeners == null)
				{
					listeners = new HashSet<ActiveRecordListener>();
					mySymbolListeners[symbol] = listeners;
				}
				return listeners;
			}
		}

		/// <summary>
		/// Creates the map on demand and takes no lock, so callers must already hold myLock.
		/// </summary>
		private Dictionary<ActiveField, string> GetFieldValueMapFor(string symbol)
		{
			var fieldMap = myFieldValues.ContainsKey(symbol) ? myFieldValues[symbol] : null;
			if (fieldMap == null)
			{
				fieldMap = new Dictionary<ActiveField, string>();
				myFieldValues[symbol] = fieldMap;
			}
			return fieldMap;
		}

		/// <summary>
		/// Also creates on demand, so HasValue and status reads leave an empty map behind for any
		/// symbol they query. Callers must hold myLock.
		/// </summary>
		private Dictionary<ActiveField, bool> GetPendingInitialUpdatesMapFor(string symbol)
		{
			var map = myPendingInitialUpdates.ContainsKey(symbol) ? myPendingInitialUpdates[symbol] : null;
			if (map == null)
			{
				map = new Dictionary<ActiveField, bool>();
				myPendingInitialUpdates[symbol] = map;
			}
			return map;
		}

		public virtual ActiveField[] AllProvidedFields
		{
			get
			{
				return myProvidedFields;
			}
		}

		private DateTime CurrentAccessedTime
		{
			get
			{
				return DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Called under myLock by the Read methods. A snapshot read refreshes the access times that
		/// protect the symbol and field from eviction.
		/// </summary>
		private void ProcessSymbolFieldPair(string symbol, ActiveField field, bool touchLastAccessedTimes)
		{
			// Touch last accessed times if snapshot
			if (touchLastAccessedTimes)
			{
				var currentAccessedTime = CurrentAccessedTime;
				myLastTimeSymbolAccessed[symbol] = currentAccessedTime;
				myLastTimeFieldAccessed[field] = currentAccessedTime;
			}

			// If symbol is new, queue it for fetching
			if (!myNewSymbols.Contains(symbol) && !mySymbols.Contains(symbol))
			{
				myNewSymbols.Add(symbol);
				GetPendingInitialUpdatesMapFor(symbol)[field] = true;
			}

			// If field is new, queue it for fetching
			if (field != null && !myNewFields.Contains(field) && !myFields.Contains(field))
			{
				myNewFields.Add(field);
				GetPendingInitialUpdatesMapFor(symbol)[field] = true;
			}
		}

		private void ProcessSymbolListenerPair(string symbol, ActiveRecordListener listener)
		{
			HashSet<ActiveRecordListener> listenersForSymbol = GetListenersFor(symbol);
			if (!listenersForSymbol.Contains(listener))
			{
				listenersForSymbol.Add(listener);
			}
		}

		/// <summary>
		/// Returns the cached value as an int, or Price.undefinedInt when it is absent or cannot be
		/// parsed. The first read of a new pair therefore returns undefined, and the listener is
		/// told once the runner has fetched the data.
		/// </summary>
		public virtual int ReadIntField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
		{
			lock (myLock)
			{
				if (symbol.Length > MAX_SYMBOL_LENGTH)
				{
					return Price.undefinedInt;
				}

				// Requires the listener to be an ActiveRecord and the field a CCSField. An
				// unsupported category returns undefined without registering anything.
				if (!((CCSField)field).IsInstrumentTypeSupported(((ActiveRecord)activeRecordListener).ReadIntField(StandardActiveFields.CATEGORY)))
				{
					return Price.undefinedInt;
				}

				ProcessSymbolFieldPair(symbol, field, touchLastAccessedTimes);
				ProcessSymbolListenerPair(symbol, activeRecordListener);

				var fieldMap = myFieldValues.ContainsKey(symbol) ? myFieldValues[symbol] : null;
				if (fieldMap != null && fieldMap.ContainsKey(field))
				{
					string val = fieldMap[field];
					if (val != null)
					{
						try
						{
							return Convert.ToInt32(val);
						}
						catch (Exception)
						{
							return Price.undefinedInt;
						}
					}
					else
					{
						return Price.undefinedInt;
					}
				}
				else
				{
					return Price.undefinedInt;
				}
			}
		}

		public virtual double ReadDoubleField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
		{
			lock (myLock)
			{
				if (symbol.Length > MAX_SYMBOL_LENGTH)
				{
					return Price.undefined;
				}

				if (!((CCSField)field).IsInstrumentTypeSupported(((ActiveRecord)activeRecordListener).ReadIntField(StandardActiveFields.CATEGORY)))
				{
					return Price.undefined;
				}

				ProcessSymbolFieldPair(symbol, field, touchLastAccessedTimes);
				ProcessSymbolListenerPair(symbol, activeRecordListener);

				var fieldMap = myFieldValues.ContainsKey(symbol) ? myFieldValues[symbol] : null;
				if (fieldMap != null)
				{
					string val = fieldMap.ContainsKey(field) ? fieldMap[field] : null;
					if (val != null)
					{
						try
						{
							// Uses the invariant culture, so a dot decimal separator parses the
							// same on any machine locale.
							return Convert.ToDouble(val, CultureInfo.InvariantCulture);
						}
						catch (Exception)
						{
							return Price.undefined;
						}
					}
					else
					{
						return Price.undefined;
					}
				}
				else
				{
					return Price.undefined;
				}
			}
		}

		/// <summary>
		/// Converts the cached string according to field.Type. A missing symbol map, a missing
		/// value or a conversion error returns null, except where a branch below says otherwise.
		/// </summary>
		public virtual object ReadField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
		{
			lock (myLock)
			{
				if (symbol.Length > MAX_SYMBOL_LENGTH)
				{
					return null;
				}

				// RESERVED_CCS is a status pseudo-field. It reads "downloading" while the symbol
				// awaits its first fetch or any of its field flags is still true, and "ok"
				// otherwise, and it registers nothing.
				if (field == StandardActiveFields.RESERVED_CCS)
				{
					if (myNewSymbols.Contains(symbol))
					{
						return "downloading";
					}
					var symbolMap = GetPendingInitialUpdatesMapFor(symbol);
					if (symbolMap == null)
					{
						return null;
					}
					if (symbolMap.ContainsValue(true))
					{
						return "downloading";
					}
					else
					{
						return "ok";
					}
				}

				// Unlike the typed readers, this method applies the category check only when the
				// listener is an ActiveRecord.
				if (activeRecordListener is ActiveRecord && !((CCSField)field).IsInstrumentTypeSupported(((ActiveRecord)activeRecordListener).ReadIntField(StandardActiveFields.CATEGORY)))
				{
					return null;
				}

				ProcessSymbolFieldPair(symbol, field, touchLastAccessedTimes);
				ProcessSymbolListenerPair(symbol, activeRecordListener);

				var fieldMap = myFieldValues.ContainsKey(symbol) ? myFieldValues[symbol] : null;
				if (fieldMap != null)
				{
					try
					{
						var type = field.Type;
						if (type == typeof(DateTime))
						{
							string val = fieldMap.ContainsKey(field) ? fieldMap[field] : null;
							if (val != null)
							{
								DateTime dt;
								// The compact eight-digit year, month, day form is tried first,
								// then a general parse in the current culture. A value that is
								// present but unparsable becomes DateTime.MinValue.
								if (DateTime.TryParseExact(val, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
								{
									return dt;
								}
								else
								{
									if (DateTime.TryParse(val, out dt))
									{
										return dt;
									}
									else
									{
										return DateTime.MinValue;
									}
								}
							}
							else
							{
								return null;
							}
						}
						else if (type == typeof(String))
						{
							return fieldMap.ContainsKey(field) ? fieldMap[field] : null;
						}
						else if (type == typeof(Int32))
						{
							string val = fieldMap.ContainsKey(field) ? fieldMap[field] : null;
							// A blank value gives Int32.MinValue here and NaN in the double
							// branch. A non-numeric value throws and is turned into null by the
							// catch below.
							if (!String.IsNullOrWhiteSpace(val))
							{
								return Convert.ToInt32(val);
							}
							else
							{
								return Int32.MinValue;
							}
						}
						else if (type == typeof(double) || type == typeof(Price))
						{
							string val = fieldMap.ContainsKey(field) ? fieldMap[field] : null;
							if (!String.IsNullOrWhiteSpace(val))
							{
								return Convert.ToDouble(val, CultureInfo.InvariantCulture);
							}
							else
							{
								return double.NaN;
							}
						}
						else
						{
							return null;
						}
					}
					catch (Exception)
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// True only after FinishUpdate has cleared the flag for this pair. A pair that is still
		/// queued, or was never read, gives false.
		/// </summary>
		public virtual bool HasValue(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool isSnapshot)
		{
			lock (myLock)
			{
				var map = GetPendingInitialUpdatesMapFor(symbol);
				return map.ContainsKey(field) && !map[field];
			}
		}

		/// <summary>
		/// Keeps the pair from being evicted without reading or registering a listener.
		/// </summary>
		public virtual void TouchLastAccessedTimes(string symbol, ActiveField field, bool isSnapshot)
		{
			lock (myLock)
			{
				var currentAccessedTime = CurrentAccessedTime;
				myLastTimeSymbolAccessed[symbol] = currentAccessedTime;
				myLastTimeFieldAccessed[field] = currentAccessedTime;
			}
		}

		/// <summary>
		/// Once a symbol has no listeners left, the next sweep evicts it whatever its access time.
		/// </summary>
		public virtual void AnnounceDispose(string symbol, ActiveRecordListener activeRecordListener, bool isSnapshot)
		{
			lock (myLock)
			{
				var listeners = GetListenersFor(symbol);
				if (listeners.Contains(activeRecordListener))
				{
					listeners.Remove(activeRecordListener);
				}
			}
		}

		/// <summary>
		/// Posts a form to "ccs" under the webserver root. It returns null when the request fails,
		/// an empty result when the reply is blank, and the parsed reply otherwise. JSON and
		/// ordinal parse errors propagate to the caller.
		/// </summary>
		private CCSResults GetResultsFromServer(ICollection<string> symbols, ICollection<ActiveField> fields, String lastUpdated)
		{
			var _username = mySessionParams.SafeGetString("auth.username", "");
			var _passkey = Uri.EscapeDataString(mySessionParams.SafeGetString("auth.key", ""));
			var _cbid = myLoginParams.SafeGetString("cbid", "");
			var _serverRoot = myLoginParams.SafeGetString("webserver", "");
			string symbolListStr = String.Join(",", symbols);
			// Fields travel as comma-joined ordinals. For example, ordinals 3 and 7 become "3,7".
			string fieldListStr = String.Join(",", fields.Select(x => x.Ordinal.ToString()));


			// A relative Uri replaces the last path segment of its base unless the base ends with
			// a slash, so the slash keeps the root's full path.
			if (!_serverRoot.EndsWith("/")) _serverRoot += "/";

			String responseStr = null;
			try
			{
				Uri url = new Uri(new Uri(_serverRoot), "ccs");
				var client = new AutomaticDecompressionWebClient();
				client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
				// An empty lastUpdated asks for full values. A non-empty one is the earlier
				// retrieved stamp, sent to get a delta.
				String postArgs = String.Format("username={0}&password={1}&cbid={2}&symbols={3}&fields={4}&lastUpdated={5}&json=true\r\n", _username, _passkey, _cbid, symbolListStr, fieldListStr, lastUpdated);
				responseStr = client.UploadString(url, postArgs);
			}
			catch (Exception)
			{
				// Request failures return null, so the callers treat them as a failed retrieval.
				return null;
			}
			if (String.IsNullOrWhiteSpace(responseStr)) return new CCSResults();

			// The reply is expected to carry "retrieved" (a stamp), "results" (symbol to ordinal
			// to value) and "clearOuts" (symbol to a list of ordinals).
			Dictionary<string, object> response = fastJSON.JSON.Instance.Parse(responseStr) as Dictionary<string, object>;
			String retrieved = response.ContainsKey("retrieved") ? response["retrieved"].ToString() : "";
			Dictionary<string, object> results = response.ContainsKey("results") ? response["results"] as Dictionary<string, object> : null;
			Dictionary<string, Dictionary<ActiveField, string>> resultsObj = new Dictionary<string, Dictionary<ActiveField, string>>();
			if (results != null)
			{
				foreach (string symbol in results.Keys)
				{
					Dictionary<string, object> fieldResults = results[symbol] as Dictionary<string, object>;
					Dictionary<ActiveField, string> fieldResultsObj = new Dictionary<ActiveField, string>();
					foreach (string ordinal in fieldResults.Keys)
					{
						int intOrdinal = Int32.Parse(ordinal);
						// Ordinals missing from the provided fields are silently dropped.
						ActiveField field = myOrdinalToFieldMap.ContainsKey(intOrdinal) ? myOrdinalToFieldMap[intOrdinal] : null;
						if (field != null)
						{
							fieldResultsObj[field] = fieldResults[ordinal].ToString();
						}
					}
					resultsObj[symbol] = fieldResultsObj;
				}
			}

			Dictionary<string, object> clearOuts = response.ContainsKey("clearOuts") ? response["clearOuts"] as Dictionary<string, object> : null;
			Dictionary<string, List<ActiveField>> clearOutsObj = new Dictionary<string, List<ActiveField>>();
			if (clearOuts != null)
			{
				foreach (string symbol in clearOuts.Keys)
				{
					// Each clear-out entry is a JSON array of ordinal strings.
					System.Collections.ArrayList list = clearOuts[symbol] as System.Collections.ArrayList;
					List<ActiveField> fieldResultsObj = new List<ActiveField>();
					foreach (string ordinal in list)
					{
						int intOrdinal = Int32.Parse(ordinal);
						ActiveField field = myOrdinalToFieldMap.ContainsKey(intOrdinal) ? myOrdinalToFieldMap[intOrdinal] : null;
						if (field != null)
						{
							fieldResultsObj.Add(field);
						}
					}
					clearOutsObj[symbol] = fieldResultsObj;
				}
			}
			return new CCSResults(retrieved, resultsObj, clearOutsObj);
		}

		/// <summary>
		/// A one-shot full fetch that leaves the cache alone. It returns only the value map, or
		/// null on any failure, which it logs.
		/// </summary>
		public virtual Dictionary<string, Dictionary<ActiveField, string>> GetFromServer(ICollection<string> symbols, ICollection<ActiveField> fields)
		{
			try
			{
				CCSResults results = GetResultsFromServer(symbols, fields, "");
				return results  == null ? null : results.Results;
			}
			catch (Exception e)
			{
				logger.error(e.Message, e);
			}

			return null;
		}

		/// <summary>
		/// The runner's wrapper. It logs any exception and returns null, so the runner treats the
		/// call as a failed retrieval.
		/// </summary>
		private CCSResults GetFromServer(ICollection<string> symbols, ICollection<ActiveField> fields, String lastUpdated)
		{
			try
			{
				return GetResultsFromServer(symbols, fields, lastUpdated);
			}
			catch (Exception e)
			{
				logger.error(e.Message, e);
			}

			return null;
		}

		/// <summary>
		/// Runs the fetch loop on the "CCS" thread. It reads and writes the provider's private
		/// state, always under myLock.
		/// </summary>
		private class CCSRunner : AdditionalRecordFieldValuesRunner
		{
			private readonly CCSProvider myProvider;

			public CCSRunner(CCSProvider provider)
			{
				myProvider = provider;
			}

			internal bool done = false;

			public virtual void Done()
			{
				done = true;
			}

			/// <summary>
			/// Each pass fetches new fields for known symbols, then new symbols with all known
			/// fields, then waits. A pass that did additions starts over at this point. Otherwise
			/// it advances the cycle, refreshes due fields, and evicts idle fields and symbols.
			/// </summary>
			public virtual void Run()
			{
				logger.info("CCSProvider.CCSRunner is started.");
				// Decides whether the wait backs off. Every phase that actually calls the server
				// overwrites it.
				bool retrievalFailed = false;
				while (! done)
				{
					try
					{
						HashSet<string> newSymbols;
						HashSet<ActiveField> newFields;
						string timeUpdated;

						bool notifyListeners = false;
						CCSResults results = null;
						List<ActiveField> toKill;

						lock (myProvider.myLock)
						{
							// Phase one pairs the new fields with the already-known symbols.
							// Copies are taken so that the network call runs without myLock.
							newSymbols = new HashSet<string>(myProvider.mySymbols);
							newFields = new HashSet<ActiveField>(myProvider.myNewFields);
						}

						if ((newFields.Count > 0) && (newSymbols.Count > 0))
						{
							logger.info("CCS field additions; Cycle: " + myProvider.myCurrentCycle.ToString() + "; Fields: " + String.Join(",", newFields.Select(x => x.Name)) + "; Symbols: " + String.Join(",", newSymbols));
							results = myProvider.GetFromServer(newSymbols, newFields, "");
							notifyListeners = true;
							// A failed call leaves results null, so the block below does nothing
							// and the fields stay queued for the next pass.
							retrievalFailed = (results == null);
						}
						else
						{
							results = new CCSResults();
						}

						lock (myProvider.myLock)
						{
							if (results != null)
							{
								ProcessResults(results, newFields);
								// Marks every requested pair as delivered, even those the server
								// returned nothing for.
								FinishUpdate(newFields, newSymbols);

								// Add to list of known fields
								myProvider.myFields.UnionWith(newFields);

								// Reset attributes for new fields
								foreach (ActiveField field in newFields)
								{
									myProvider.myNewFields.Remove(field);
									CCSField ccsField = (CCSField)field;
									// Schedules the next multiple of Refresh after the current
									// cycle, using integer division. For example, Refresh 5 at
									// cycle 7 gives 5 * (1 + 1) = 10.
									myProvider.myCyclesScheduledForUpdate[field] = ccsField.Refresh * (1 + myProvider.myCurrentCycle / ccsField.Refresh);
									// The empty stamp makes the field's first refresh a full
									// fetch.
									myProvider.myLastTimeUpdatedFromServer[field] = "";
									// A fresh access time keeps the new field from being killed
									// before anyone reads it.
									myProvider.myLastTimeFieldAccessed[field] = myProvider.CurrentAccessedTime;
								}
							}
						}

						lock (myProvider.myLock)
						{
							// Phase two fetches the new symbols with every known field, including
							// the fields phase one just added.
							newSymbols = new HashSet<string>(myProvider.myNewSymbols);
							newFields = new HashSet<ActiveField>(myProvider.myFields);
						}

						if ((newSymbols.Count > 0) && (newFields.Count > 0))
						{
							logger.info("CCS symbol additions; Cycle: " + myProvider.myCurrentCycle.ToString() + "; Fields: " + String.Join(",", newFields.Select(x => x.Name)) + "; Symbols: " + String.Join(",", newSymbols));
							results = myProvider.GetFromServer(newSymbols, newFields, "");
							notifyListeners = true;
							retrievalFailed = (results == null);
						}
						else
						{
							results = new CCSResults();
						}

						lock (myProvider.myLock)
						{
							if (results != null)
							{
								ProcessResults(results, newFields);
								FinishUpdate(newFields, newSymbols);

								// Add to list of known symbols
								myProvider.mySymbols.UnionWith(newSymbols);

								// Remove the added symbols from the new symbols
								foreach (string symbol in newSymbols)
								{
									myProvider.myNewSymbols.Remove(symbol);
								}
							}
						}

						lock (myProvider.myDummyLock)
						{
							try
							{
								long sleepPeriod = myProvider.myTimeOut;
								// After a failure the wait is multiplied by a random factor from
								// the min quotient up to one below the max. For example, with 2
								// and 5 and a timeout of 1000, the wait is 2000, 3000 or 4000 ms.
								if ((results == null) || retrievalFailed)
								{
									int factor = myProvider.myExceptionalTimeOutMinQuot + myProvider.myRandom.Next(myProvider.myExceptionalTimeOutMaxQuot - myProvider.myExceptionalTimeOutMinQuot);
									sleepPeriod *= factor;
								}
								// Monitor.Wait requires holding myDummyLock, which is why the wait
								// sits inside its lock. It returns after at most sleepPeriod ms.
								Monitor.Wait(myProvider.myDummyLock, TimeSpan.FromMilliseconds(sleepPeriod));
							}
							catch (Exception)
							{
								logger.info("CCSProvider.CCSRunner is interrupted. Stopping...");
								done = true;
								continue;
							}
						}

						// Additions are drained before any periodic refresh, and the cycle counter
						// does not move on passes that made them.
						if (notifyListeners)
						{
							continue;
						}

						myProvider.myCurrentCycle++;

						lock (myProvider.myLock)
						{
							newFields = new HashSet<ActiveField>();
							newSymbols = new HashSet<string>(myProvider.mySymbols);
							timeUpdated = "";
							int ttClass = 0;

							toKill = new List<ActiveField>();
							DateTime current = myProvider.CurrentAccessedTime;
							// Phase three. A field idle longer than the time to live plus its
							// Refresh times the timeout is killed. Fields that are due are
							// gathered into a single request.
							foreach (ActiveField field in myProvider.myFields)
							{
								CCSField ccsField = (CCSField)field;
								if ((! myProvider.myLastTimeFieldAccessed.ContainsKey(field)) || ((current - myProvider.myLastTimeFieldAccessed[field]).TotalMilliseconds > myProvider.myTimeToLive + (ccsField.Refresh * myProvider.myTimeOut)))
								{
									toKill.Add(field);
								}
								else if (myProvider.myCyclesScheduledForUpdate[field] <= myProvider.myCurrentCycle)
								{
									// The first due field fixes the refresh class and the delta
									// stamp. A later due field with the same Refresh joins only if
									// both stamps are empty or both are non-empty, and the stamp
									// becomes the ordinally smallest. Fields left out keep their
									// schedule, so they are due again next cycle.
									if (ttClass == 0)
									{
										ttClass = ccsField.Refresh;
										timeUpdated = myProvider.myLastTimeUpdatedFromServer[field];
										newFields.Add(field);
									}
									else
									{
										if (ccsField.Refresh == ttClass)
										{
											string tu = myProvider.myLastTimeUpdatedFromServer[field];
											if ("".Equals(timeUpdated) && "".Equals(tu))
											{
												newFields.Add(field);
											}
											else if (!String.IsNullOrWhiteSpace(timeUpdated) && !String.IsNullOrWhiteSpace(tu))
											{
												if (timeUpdated.CompareTo(tu) > 0) timeUpdated = tu;
												newFields.Add(field);
											}
										}
									}
								}
							}
						}

						if ((newFields.Count > 0) && (newSymbols.Count > 0))
						{
							logger.debug("CCS refresh; Cycle: " + myProvider.myCurrentCycle.ToString() + "; Fields: " + string.Join(",", newFields.Select(x => x.Name)) + "; Symbols: " + string.Join(",", newSymbols) + "; Delta: " + timeUpdated);
							results = myProvider.GetFromServer(newSymbols, newFields, timeUpdated);
							retrievalFailed = (results == null);
						}
						else
						{
							results = new CCSResults();
						}

						lock (myProvider.myLock)
						{
							if (results != null)
							{
								// The refresh variant advances the schedule only for fields in
								// this batch.
								ProcessResults(results, newFields, newSymbols);
								FinishUpdate(newFields, newSymbols);
							}
							List<string> symbolsToKill = new List<string>();

							DateTime current = myProvider.CurrentAccessedTime;
							// A killed field is removed from every per-field map and from each
							// known symbol's value and pending maps.
							foreach (ActiveField field in toKill)
							{
								logger.info("Killing field: " + field + "; Cycle: " + myProvider.myCurrentCycle.ToString());
								myProvider.myFields.Remove(field);
								myProvider.myLastTimeFieldAccessed.Remove(field);
								myProvider.myCyclesScheduledForUpdate.Remove(field);
								myProvider.myLastTimeUpdatedFromServer.Remove(field);
								foreach (string symbol in myProvider.mySymbols)
								{
									myProvider.GetFieldValueMapFor(symbol).Remove(field);
									myProvider.GetPendingInitialUpdatesMapFor(symbol).Remove(field);
								}
							}

							// The sweep runs every myCyclesToSkipBetweenSymbolDeletions cycles.
							// With 20, that is cycles 20, 40, 60 and so on.
							if (myProvider.myCurrentCycle >= myProvider.myScheduledSymbolDeletionCycle)
							{
								logger.debug("Checking for symbol deletions; Cycle: " + myProvider.myCurrentCycle.ToString());
								myProvider.myScheduledSymbolDeletionCycle = myProvider.myCurrentCycle + myProvider.myCyclesToSkipBetweenSymbolDeletions;

								// Kill old records
								foreach (string symbol in myProvider.mySymbols)
								{
									// A symbol survives only if its access time is recorded and
									// within myMaximumTimeToLive, and it still has a listener.
									// Symbols still in myNewSymbols are not in mySymbols and so
									// escape the sweep.
									if (myProvider.myLastTimeSymbolAccessed.ContainsKey(symbol) && (((current - myProvider.myLastTimeSymbolAccessed[symbol]).TotalMilliseconds <= myProvider.myMaximumTimeToLive) && (myProvider.GetListenersFor(symbol).Count() != 0)))
									{
										continue;
									}
									symbolsToKill.Add(symbol);
								}
								foreach (string symbol in symbolsToKill)
								{
									logger.debug("Killing symbol: " + symbol + "; Cycle: " + myProvider.myCurrentCycle.ToString());
									myProvider.mySymbols.Remove(symbol);
									myProvider.myLastTimeSymbolAccessed.Remove(symbol);
									myProvider.mySymbolListeners.Remove(symbol);
									myProvider.myFieldValues.Remove(symbol);
									myProvider.myPendingInitialUpdates.Remove(symbol);
								}
							}
						}
					}
					catch (Exception e)
					{
						// After an exception the pass ends, and the next pass starts right away
						// because the wait is skipped.
						logger.error("", e);
					}
				}
				logger.info("CCSProvider.CCSRunner is stopped.");
			}

			/// <summary>
			/// Clears the pending flag for every requested symbol and field pair, creating symbol
			/// maps as needed.
			/// </summary>
			internal virtual void FinishUpdate(ICollection<ActiveField> fieldsToRetrieve, ICollection<string> symbolsToRetrieve)
			{
				foreach (string symbol in symbolsToRetrieve)
				{
					var opmap = myProvider.GetPendingInitialUpdatesMapFor(symbol);
					foreach (ActiveField field in fieldsToRetrieve)
					{
						opmap[field] = false;
					}
				}
			}

			/// <summary>
			/// The addition path: non-null values overwrite the cache. A cleared field with a
			/// default value takes the default's string, and any other cleared field is removed.
			/// Only symbols that appear in results or clear-outs are notified, and schedules are
			/// left alone.
			/// </summary>
			internal virtual void ProcessResults(CCSResults CCSResults, ICollection<ActiveField> fieldsToRetrieve)
			{
				// Update the last received time
				if (! string.IsNullOrEmpty(CCSResults.LastTimeUpdated))
				{
					myProvider.LastReceivedTime = DateTime.UtcNow;
				}

				// Cache received results
				foreach (string symbol in CCSResults.Results.Keys)
				{
					var fieldValueMap = CCSResults.Results[symbol];
					foreach (var field in fieldValueMap.Keys)
					{
						var value = fieldValueMap[field];
						if (value != null)
						{
							myProvider.GetFieldValueMapFor(symbol)[field] = value;
						}
					}
				}

				// Cache clear outs
				foreach (string symbol in CCSResults.ClearOuts.Keys)
				{
					var clearOutsList = CCSResults.ClearOuts[symbol];
					var fieldMap = myProvider.GetFieldValueMapFor(symbol);
					foreach (var field  in clearOutsList)
					{
						if (field is WithDefaultValue && ((WithDefaultValue)field).HasDefaultValue())
						{
							fieldMap[field] = ((WithDefaultValue)field).DefaultValue.ToString();
						}
						else if(fieldMap.ContainsKey(field))
						{
							fieldMap.Remove(field);
						}
					}
				}

				// Notify listeners
				foreach (string symbol in CCSResults.SymbolsWithResultsOrClearOuts)
				{
					logger.debug("Got CCS results for symbol " + symbol + ", Values for " + String.Join(", ", fieldsToRetrieve.Select(x => x.Name)));
					MessageQueuePoster.Post(new Action(new CCSNotifier(this, symbol, fieldsToRetrieve).Run));
				}
			}

			/// <summary>
			/// The refresh path differs from the addition path: cleared fields are always removed,
			/// every requested symbol is notified even if nothing came back, and each field's stamp
			/// and schedule are updated.
			/// </summary>
			internal virtual void ProcessResults(CCSResults CCSResults, ICollection<ActiveField> fieldsToRetrieve, ICollection<string> symbolsToRetrieve)
			{
				// Cache received results
				foreach (string symbol in CCSResults.Results.Keys)
				{
					var fieldValueMap = myProvider.GetFieldValueMapFor(symbol);
					var resultsMap = CCSResults.Results[symbol];
					foreach (var field in resultsMap.Keys)
					{
						var value = resultsMap[field];
						if (value != null)
						{
							fieldValueMap[field] = value;
						}
					}
				}

				// Cache clear outs
				foreach (string symbol in CCSResults.ClearOuts.Keys)
				{
					var clearOutsList = CCSResults.ClearOuts[symbol];
					var fieldMap = myProvider.GetFieldValueMapFor(symbol);
					foreach (var field in clearOutsList)
					{
						if (fieldMap.ContainsKey(field))
						{
							fieldMap.Remove(field);
						}
					}
				}

				// Notify listeners
				foreach (string symbol in symbolsToRetrieve)
				{
					MessageQueuePoster.Post(new Action(new CCSNotifier(this, symbol, fieldsToRetrieve).Run));
				}

				// Update the last time retrieved and schedule the next update
				foreach (ActiveField field in fieldsToRetrieve)
				{
					CCSField ccsField = (CCSField)field;
					myProvider.myLastTimeUpdatedFromServer[field] = CCSResults.LastTimeUpdated;
					// The schedule advances from the previous due cycle, not the current one. For
					// example, a field due at 10 with Refresh 5 next falls due at 15.
					myProvider.myCyclesScheduledForUpdate[field] = myProvider.myCyclesScheduledForUpdate[field] + ccsField.Refresh;
				}
			}

			/// <summary>
			/// Posted to the message queue, so listeners are called outside the runner thread.
			/// </summary>
			private class CCSNotifier
			{
				private readonly CCSProvider.CCSRunner myRunner;

				internal string symbol;
				internal HashSet<ActiveField> fieldsToRetrieve;

				internal CCSNotifier(CCSProvider.CCSRunner runner, string symbol, ICollection<ActiveField> fieldsToRetrieve)
				{
					myRunner = runner;
					this.symbol = symbol;
					this.fieldsToRetrieve = new HashSet<ActiveField>(fieldsToRetrieve);
					// The reserved fields are added so listeners also re-read the availability and
					// download status.
					this.fieldsToRetrieve.Add(StandardActiveFields.RESERVED_AP);
					this.fieldsToRetrieve.Add(StandardActiveFields.RESERVED_CCS);
				}

				public virtual void Run()
				{
					ActiveField[] changedFields = fieldsToRetrieve.ToArray();
					// Listeners are looked up when the notifier runs, so one removed after posting
					// is not called.
					foreach (var listener in myRunner.myProvider.GetListenersFor(symbol))
					{
						listener.OnFieldsChanged(null, changedFields);
					}
				}
			}
		}
	}
}
