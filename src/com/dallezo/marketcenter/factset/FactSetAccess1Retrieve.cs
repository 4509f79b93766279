/*
 * Tracks, per symbol and field, when a field was last accessed and when it was last requested, in
 * two separate maps that share one key format. AddAccess and AddRequest stamp an entry with the
 * current UTC time, and IsAccess and IsRequested only test whether a key is present.
 * ClearOutAccess and ClearOutRequest both pass through _clearOut, which selects entries older than
 * the given timeout in milliseconds. Access entries that have expired are deleted and nothing is
 * returned. Expired request entries are returned to the caller and stay in the map until
 * RemoveRequest is called for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenviRio;

using com.dallezo.jmaf.tuple;


namespace com.dallezo.marketcenter.factset
{


	//~--- classes ----------------------------------------------------------------

	/// <summary>
	/// Cache is implemented with the idea in mind that the caller will check the cache
	/// rather than the retrieve class.
	/// </summary>
	public class FactSetAccess1Retrieve
	{
		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(FactSetAccess1Retrieve));

		/// <summary>
		/// Immutable record of one map entry, keeping the symbol and field so that expired entries
		/// can be reported without parsing the key.
		/// </summary>
		public sealed class Info
		{
			internal readonly string _symbol;
			internal readonly ActiveField _field;
			internal readonly DateTime _time;

			internal Info(string symbol, ActiveField field, DateTime time)
			{
				_symbol = symbol;
				_field = field;
				_time = time;
			}

			public string Symbol
			{
				get
				{
					return _symbol;
				}
			}

			public ActiveField Field
			{
				get
				{
					return _field;
				}
			}

			public DateTime Time
			{
				get
				{
					return _time;
				}
			}
		}

		/// <summary>
		/// Both timeouts are in milliseconds, because _clearOut turns them into spans with
		/// TimeSpan.FromMilliseconds.
		/// </summary>
		private readonly long _cacheTimeout;
		private readonly long _accessTimeout;

		/// <summary>
		/// Keys are symbol + "_" + field.Name, so adding the same symbol and field again replaces
		/// the entry and restarts its clock.
		/// </summary>
		private readonly Dictionary<string, Info> _symbol1field2accessTime;
		private readonly Dictionary<string, Info> _symbol1field2requestTime;

		internal FactSetAccess1Retrieve(long cacheTimeout, long accessTimeout)
		{
			_cacheTimeout = cacheTimeout;
			_accessTimeout = accessTimeout;

			_symbol1field2accessTime = new Dictionary<string, Info>();
			_symbol1field2requestTime = new Dictionary<string, Info>();
		}

		//--------------------------------------------------------------------------
		//
		//  Public Methods
		//
		//--------------------------------------------------------------------------

		internal virtual void AddAccess(string symbol, ActiveField field)
		{
			_symbol1field2accessTime[symbol + "_" + field.Name] = new Info(symbol, field, DateTime.UtcNow);
		}

		internal virtual bool IsAccess(string symbol, ActiveField field)
		{
			return _symbol1field2accessTime.ContainsKey(symbol + "_" + field.Name);
		}

		internal virtual void AddRequest(string symbol, FactSetField field)
		{
			_symbol1field2requestTime[symbol + "_" + field.Name] = new Info(symbol, field, DateTime.UtcNow);
		}

		internal virtual void RemoveRequest(string symbol, ActiveField field)
		{
			_symbol1field2requestTime.Remove(symbol + "_" + field.Name);
		}

		internal virtual bool IsRequested(string symbol, ActiveField field)
		{
			return _symbol1field2requestTime.ContainsKey(symbol + "_" + field.Name);
		}

		internal virtual void ClearOutAccess()
		{
			logger.trace("ClearOutAccess()");

			_clearOut(_symbol1field2accessTime, DateTime.UtcNow, _accessTimeout, true);
		}

		internal virtual Dictionary<string, Info> ClearOutRequest()
		{
			logger.trace("ClearOutRequest()");

			return _clearOut(_symbol1field2requestTime, DateTime.UtcNow, _cacheTimeout, false);
		}

		//--------------------------------------------------------------------------
		//
		//  Private Methods
		//
		//--------------------------------------------------------------------------

		private Dictionary<string, Info> _clearOut(Dictionary<string, Info> symbol1field2info, DateTime now, long timeout, bool isRemove)
		{
			// Collects the expired entries, keyed the same way as the source map.
			Dictionary<string, Info> fsFields = new Dictionary<string, Info>();

			// The keys are copied with ToList before the loop, so entries can be removed from the
			// map during the walk without breaking the enumeration.
			foreach (string info in symbol1field2info.Keys.ToList())
			{
				if (symbol1field2info.ContainsKey(info))
				{
					Info internalInfo = symbol1field2info[info];

					// An entry that is still inside its timeout is skipped, and the walk goes
					// on to the entries that come after it in the order of the dictionary.
					if (internalInfo.Time + TimeSpan.FromMilliseconds(timeout) > now)
					{
						if (logger.TraceEnabled)
						{
							logger.trace(string.Format("_clearOut() | symbol={0}, field={1}, valid={2}", internalInfo.Symbol, internalInfo.Field, ((internalInfo.Time + TimeSpan.FromMilliseconds(timeout)) - now).TotalMilliseconds));
						}

						continue;
					}
					else
					{
						// Expired entries are always returned, but they are only deleted when
						// isRemove is set, which is the case for access entries and not for
						// request entries.
						fsFields[info] = internalInfo;

						if (isRemove)
						{
							symbol1field2info.Remove(info);
						}
					}
				}
			}

			return fsFields;
		}
	}
}
