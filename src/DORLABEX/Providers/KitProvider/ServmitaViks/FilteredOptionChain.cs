/*
 * Picks, from a full option chain, the items for one expiry or one contract month and caches the
 * result. Each root and chain type gets its own pair of caches: one keyed by an encoded
 * month/year/forward number, one keyed by expiry date. `FilteredOptionChainHandler` looks up or
 * creates the entry, builds a `FilteredOptionChain` on a cache miss, and stores it under every key
 * it can resolve. The constructor fills in whichever of expiry or month/year the caller left
 * empty, taking it from the first matching item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalleZo.Avalanche;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
	{
	/// <summary>
	/// Holds the two caches for one root and chain type. `Root` receives the combined "root:type"
	/// key from the handler.
	/// </summary>
	internal class ChainsByRoot
		{
		public Dictionary<Int32, FilteredOptionChain> ChainsByMY = new Dictionary<int, FilteredOptionChain>();
		public Dictionary<DateTime, FilteredOptionChain> ChainsByExpDate = new Dictionary<DateTime, FilteredOptionChain>();

		public ChainsByRoot(String root)
			{
			this.Root = root;
			}

		public String Root { get; private set; }
		}

	internal class FilteredOptionChainHandler
		{
		private Dictionary<string, ChainsByRoot> myChains = new Dictionary<string, ChainsByRoot>();

		/// <summary>
		/// Shared instance. Its dictionaries have no locking.
		/// </summary>
		public static FilteredOptionChainHandler Instance = new FilteredOptionChainHandler();

		public FilteredOptionChainHandler()
			{

			}

		public IOptionChainItem[] GetFilteredChainFor(String root, EOptionChainType type, Int32 month, Int32 year, Int32 forward, IOptionChainItem[] items)
			{
			ChainsByRoot chainData = null;

			// The chain type is part of the key, so different chain types for the same root never
			// share cached chains.
			String key = root + ":" + type.ToString();
			if(myChains.ContainsKey(key))
				{
				chainData = myChains[key];
				}
			else
				{
				chainData = new ChainsByRoot(key);
				myChains.Add(key, chainData);
				}

			// Key encoding: year + 10000*month + 1000000*forward. For example, month 3, year 7,
			// forward 2 gives 7 + 30000 + 2000000 = 2030007.
			if(chainData.ChainsByMY.ContainsKey(year + 10000 * month + 1000000 * forward))
				{
				return chainData.ChainsByMY[year + 10000 * month + 1000000 * forward].Items;
				}
			
			// `DateTime.MinValue` tells the constructor to resolve the expiry itself, from
			// month/year or from `forward`.
			FilteredOptionChain chain = new FilteredOptionChain(root, month, year, forward, DateTime.MinValue, items);
			
			chainData.ChainsByMY.Add(year + 10000 * month + 1000000 * forward, chain);

			// The expiry cache is also filled. If the expiry is already present, the existing
			// chain is kept.
			if(chain.ExpDate != DateTime.MinValue && chainData.ChainsByExpDate.ContainsKey(chain.ExpDate) == false)
				{
				chainData.ChainsByExpDate.Add(chain.ExpDate, chain);
				}

			return chain.Items;			
			}

		public IOptionChainItem[] GetFilteredChainFor(String root, EOptionChainType type, DateTime expDate, IOptionChainItem[] items)
			{
			ChainsByRoot chainData = null;

			String key = root + ":" + type.ToString();
			if(myChains.ContainsKey(key))
				{
				chainData = myChains[key];
				}
			else
				{
				chainData = new ChainsByRoot(key);
				myChains.Add(key, chainData);
				}

			if(chainData.ChainsByExpDate.ContainsKey(expDate))
				{
				return chainData.ChainsByExpDate[expDate].Items;
				}

			// Zero month, year and forward make the constructor filter by `expDate` alone.
			FilteredOptionChain chain = new FilteredOptionChain(root, 0, 0, 0, expDate, items);
			
			chainData.ChainsByExpDate.Add(chain.ExpDate, chain);

			// The month/year entry is keyed by `YearMonth`, which equals the forward-0 key of the
			// month/year overload. A later lookup for month 3, year 7 (key 30007) therefore hits
			// this entry: 30007 / 10000 = 3 and 30007 % 10000 = 7.
			if(chain.YearMonth > 0 && chainData.ChainsByMY.ContainsKey(chain.YearMonth) == false)
				{
				chainData.ChainsByMY.Add(chain.YearMonth, new FilteredOptionChain(root, chain.YearMonth / 10000, chain.YearMonth % 10000, 0, DateTime.MinValue, items));
				}

			return chain.Items;			
			}

		public IOptionChainItem[] GetFilteredChainFor(String root, EOptionChainType type, String quarter, Int32 year, IOptionChainItem[] items)
			{
			ChainsByRoot chainData = null;

			String key = root + ":" + type.ToString();
			if(myChains.ContainsKey(key))
				{
				chainData = myChains[key];
				}
			else
				{
				chainData = new ChainsByRoot(key);
				myChains.Add(key, chainData);
				}

			// Quarter chains are built on every call and are never stored in the caches.
			FilteredOptionChain chain = new FilteredOptionChain(root, quarter, year, items);
			
			return chain.Items;			
			}

		}

	internal class FilteredOptionChain
		{

		public FilteredOptionChain(String root, Int32 month, Int32 year, Int32 forward, DateTime expDate, IOptionChainItem[] items)
			{
			List<DateTime> dates = items.Select(x => x.ExpDate).Distinct().ToList();
			dates.Sort();

			this.ExpDate = expDate;
			// The same encoding as the handler key, without `forward`. It is zero only when both
			// month and year are zero.
			this.YearMonth = year + 10000 * month;
			
			if(items == null || items.Length == 0)
				{
				this.Items = new IOptionChainItem[0];
				return;
				}

			// With no month/year and no expiry, `forward` selects the expiry. A value from 1 to n
			// picks the nth earliest distinct expiry, so 2 means the second earliest. Zero takes
			// the first item's expiry, and any other value yields an empty chain.
			if(this.YearMonth == 0 && this.ExpDate == DateTime.MinValue)
				{
				if(forward > 0 && forward <= dates.Count)
					{
					this.ExpDate = dates[forward - 1];
					}
				else if(forward == 0)
					{
					this.ExpDate = items[0].ExpDate;
					}
				else
					{
					this.Items = new IOptionChainItem[0];
					return;
					}
				}

			if(this.YearMonth > 0)
				{
				// Items with `Quarter` of 1 or more are left out of month chains. `ExpDate` is
				// then taken from the first kept item.
				this.Items = items.Where(item => item.Month == month && item.Year == year && item.Quarter < 1).ToArray();

				if(this.Items.Length != 0)
					{
					this.ExpDate = this.Items[0].ExpDate;
					}

				}
			else
				{
				this.Items = items.Where(item => item.ExpDate == this.ExpDate).ToArray();

				if(this.Items.Length != 0)
					{
					// The month and year of the first matching item are recorded so the handler
					// can also cache this chain by month.
					this.YearMonth = this.Items[0].Year + 10000 * this.Items[0].Month;
					}
				}
			}

		public FilteredOptionChain(String root, String quarter, Int32 year, IOptionChainItem[] items)
			{
			Int32 month = 0;
			if(quarter.Length != 2
				|| quarter.IndexOf("Q", 0, StringComparison.CurrentCultureIgnoreCase) != 0
				|| Int32.TryParse(quarter[1].ToString(), out month) == true)
				{
				month = month * 3;
				}

			if(items == null || items.Length == 0)
				{
				this.Items = new IOptionChainItem[0];
				return;
				}

			// Keeps items of the computed month and year whose `Symbol` contains the quarter text,
			// compared case-insensitively.
			this.Items = items.Where(item => item.Month == month && item.Year == year && item.Symbol.IndexOf(quarter, 0, StringComparison.CurrentCultureIgnoreCase) >= 0).ToArray();
			}

		public IOptionChainItem[] Items { get; private set; }
		public DateTime ExpDate { get; private set; }
		public Int32 YearMonth { get; private set; }
		}

	}
