/*
 * Wraps another time-and-sales provider and exposes only the ticks that an ITimeSalesFilter
 * accepts, or passes everything through unchanged when no filter is set. Real-time ticks are
 * filtered into two in-memory lists each time the wrapped provider reports a change. Historical
 * ticks are filtered into blocks that keep raw indexes and, while loaded, the tick objects too.
 * Every list and block is built in two views at once: a normal view with each accepted tick, and a
 * long view in which a bid and an ask sharing a sequence number become one combined tick. Block
 * ranges are found by binary search, recently used blocks sit in a small LRU list, and a full
 * rebuild clears everything and notifies listeners.
 */
using DalleZo.Utility;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter;
using System;
using System.Collections.Generic;
using System.Threading;

namespace com.dallezo.jmaf.timesales
{
	public class FilteredTimeSalesProvider : TimeSalesProvider, StatusSource, IDisposable, TimeSalesListener
	{

		/// <summary>
		/// Delegates to the wrapped provider, so a chain of wrapping providers resolves at its
		/// innermost end; with nothing wrapped it falls back to Count.
		/// </summary>
		public virtual int UnfilteredCount
		{
			get
			{
				if (wrappedProvider != null)
				{
					return wrappedProvider.UnfilteredCount;
				}
				return this.Count;
			}
		}
		private const int FILTERING_JOB_SIZE = 2147483647;
		/// <summary>
		/// Target block length in filtered ticks: AddNewFilteredData opens a new block once the
		/// current one reaches this, or when merging would pass twice this.
		/// </summary>
		private const int FILTERING_BLOCK_PREFFERED_SIZE = 1000;
		/// <summary>
		/// A retired block whose unfiltered range spans at least this many ticks goes to
		/// keepInMemoryBlocks instead of the LRU list.
		/// </summary>
		private const int MIN_RANGE_KEEP_IN_MEMORY = 20000;
		/// <summary>
		/// Cap on lruBlocks; the entry at the end, the least recently used, is dropped first.
		/// </summary>
		private const int MAX_LRU_BLOCKS = 20;
		private TimeSalesProvider wrappedProvider;
		private ITimeSalesFilter filter;
		/// <summary>
		/// Filtered real-time ticks in the normal view.
		/// </summary>
		private List<TimeSalesInfo> realTimeData = new List<TimeSalesInfo>();
		/// <summary>
		/// The same ticks in the long view with bid/ask pairs merged; both lists are always built,
		/// so switching LongView needs no refiltering.
		/// </summary>
		private List<TimeSalesInfo> realTimeDataLong = new List<TimeSalesInfo>();
		/// <summary>
		/// Number of wrapped real-time ticks already scanned; the next incremental pass starts
		/// here.
		/// </summary>
		private int lastRealTimeCount;
		/// <summary>
		/// Number of wrapped historical ticks already filtered into blocks.
		/// </summary>
		private int lastHistoricalDataCount;
		private List<TimeSalesListener> myListeners = new List<TimeSalesListener>();
		/// <summary>
		/// Set by Refresh so that the next content-changed callback rebuilds everything instead of
		/// running an incremental pass.
		/// </summary>
		private bool refreshed;

		/// <summary>
		/// True while a FilteringThread owns historical filtering; FilterNewData then leaves
		/// history alone.
		/// </summary>
		private bool filtering;
		private FilteringThread filteringThread;
		private readonly object filteringLock = new object();
		private int percentDone;
		private bool longView;
		/// <summary>
		/// Recently used blocks, most recent first; GetFilteredBlock releases the ticks of the
		/// block it pushes down.
		/// </summary>
		private List<FilteredBlock> lruBlocks = new List<FilteredBlock>();
		/// <summary>
		/// Retired blocks that cover wide unfiltered ranges; their tick lists are released and
		/// reads go through raw indexes.
		/// </summary>
		private List<FilteredBlock> keepInMemoryBlocks = new List<FilteredBlock>();
		/// <summary>
		/// One entry per block in creation order, so the filtered ranges are contiguous and
		/// ascending; searched by FindBlockIndex.
		/// </summary>
		private List<FilteredBlockIndex> myBlockIndexes = new List<FilteredBlockIndex>();
		/// <summary>
		/// Block that new historical results are appended to; its tick lists must stay loaded for
		/// the AddRange calls.
		/// </summary>
		private FilteredBlock myLastBlock;
		private FilteredBlockIndex myLastBlockIndex;
		/// <summary>
		/// Filtered historical tick counts for the normal and long views, summed over all blocks.
		/// </summary>
		private int historicalDataSize;
		private int historicalDataLongSize;
		private bool paused;
		/// <summary>
		/// Wrapped real-time count captured when pausing; filtering and Count stop at it until the
		/// provider is unpaused.
		/// </summary>
		private int pausedRealTimeCount;

		/// <summary>
		/// Creates a new instance of FilteredTimeSalesProvider </summary>
		public FilteredTimeSalesProvider(TimeSalesProvider wrappedProvider)
		{
			this.wrappedProvider = wrappedProvider;
			if (wrappedProvider != null)
			{
				// Subscribes so that wrapped changes arrive at OnTimeSalesContentChanged; Dispose
				// removes the subscription.
				this.wrappedProvider.AddTimeSalesListener(this);
			}
		}

		public FilteredTimeSalesProvider(TimeSalesProvider wrappedProvider, ITimeSalesFilter filter) : this(wrappedProvider)
		{
			this.filter = filter;
			// Fills the caches for the given filter right away and sends listeners an
			// invalidation.
			RecacheFilteredData();
		}

		public FilteredTimeSalesProvider(TimeSalesProvider wrappedProvider, ITimeSalesFilter filter, bool longView) : this(wrappedProvider)
		{
			this.filter = filter;
			this.longView = longView;
			RecacheFilteredData();
		}

		/// <summary>
		/// Returns the filter associated with this FilteredTimeSalesProvider </summary>
		public virtual ITimeSalesFilter Filter
		{
			set
			{
				filter = value;
				// Any change of filter discards all cached results and refilters from the start;
				// with null the provider passes data through.
				RecacheFilteredData();
			}
			get
			{
				return filter;
			}
		}


		/// <summary>
		/// Returns the wrapped TimeSalesProvider. </summary>
		public virtual TimeSalesProvider WrappedModel
		{
			get
			{
				return wrappedProvider;
			}
		}

		/// <summary>
		/// Routes wrapped changes: without a filter they are forwarded unchanged, after Refresh the
		/// whole cache is rebuilt, and otherwise only the new range is filtered. A negative
		/// newPosition means scan onward from lastRealTimeCount.
		/// </summary>
		public virtual void OnTimeSalesContentChanged(int numberOfDynamicUpdates, int newPosition)
		{
			if (filter != null)
			{
				if (refreshed)
				{
					refreshed = false;
					RecacheFilteredData();
				}
				else
				{
					FilterNewData(numberOfDynamicUpdates, newPosition);
				}
			}
			if (filter == null)
			{
				OnContentChanged(numberOfDynamicUpdates);
			}
		}

		public virtual void OnTimeSalesContentInvalidated()
		{
			RecacheFilteredData();
		}

		/// <summary>
		/// Takes this and then filteringLock, the same order as FilterNewData followed by RunSync.
		/// </summary>
		private void RecacheFilteredData()
		{
			lock (this)
			{
				lock (filteringLock)
				{
					filtering = false;
					if (filteringThread != null)
					{
						// A running worker only sees this flag; its queued mergers also check it
						// and drop their results.
						filteringThread.stopWork = true;
						filteringThread = null;
					}
					realTimeData.Clear();
					realTimeDataLong.Clear();
					// Listeners are notified of the invalidation here; the refilter below then
					// reports its counts through OnContentChanged.
					OnContentInvalidated();
					lruBlocks.Clear();
					keepInMemoryBlocks.Clear();
					myLastBlock = null;
					myLastBlockIndex = null;
					myBlockIndexes.Clear();
					historicalDataSize = 0;
					historicalDataLongSize = 0;
					if (filter != null)
					{
						// Resets the scan positions so that FilterNewData refilters all wrapped
						// real-time and historical ticks.
						lastRealTimeCount = 0;
						lastHistoricalDataCount = 0;
						refreshed = false;
						FilterNewData();
					}
				}
			}
		}

		/// <summary>
		/// Builds a combined long-view tick with the bid first: a BID ts1 goes first, otherwise ts2
		/// does, so an unpaired ask becomes (null, ask).
		/// </summary>
		private TimeSalesInfo CreateCombinedTimeSalesInfo(TimeSalesInfo ts1, TimeSalesInfo ts2)
		{
			if (ts1.TypeId == TimeSalesInfo_Fields.BID)
			{
				return new TimeSalesData(ts1, ts2);
			}
			else
			{
				return new TimeSalesData(ts2, ts1);
			}
		}

		private void FilterNewData()
		{
			FilterNewData(-1, -1);
		}

		/// <summary>
		/// Filters wrapped ticks not seen yet. Real-time ticks up to the current count, or the
		/// paused snapshot, are appended to both views. New historical ticks become a FilteredBlock
		/// unless a FilteringThread owns that work. Listeners then receive the number of entries
		/// added to the view in use.
		/// </summary>
		private void FilterNewData(int numberOfDynamicUpdates, int newPosition)
		{
			lock (this)
			{
				if (filter != null)
				{
					int numberOfChangedData = 0;
					// While paused, the snapshot caps the scan, so later real-time ticks wait
					// until Paused is cleared.
					int currentRealTimeCount = paused ? pausedRealTimeCount : wrappedProvider.RealTimeCount;
					if (currentRealTimeCount > lastRealTimeCount)
					{
						// Pending bid or ask that is waiting for its partner; because it is local,
						// a pair split across two calls is not merged.
						TimeSalesInfo prevTick = null;
						// With no position given, the scan runs from lastRealTimeCount to the
						// current count; otherwise it covers exactly the updated range the wrapped
						// provider reported.
						int start = (newPosition < 0) ? lastRealTimeCount : newPosition;
						int end = (newPosition < 0) ? currentRealTimeCount : newPosition + numberOfDynamicUpdates;
						for (int i = start; i < end; i++)
						{
							TimeSalesInfo ts = wrappedProvider.GetRealTimeData(i);
							if (filter.IsCondition(ts, this))
							{
								realTimeData.Add(ts);
								if (!longView)
								{
									numberOfChangedData++;
								}

								// Example: filtered BID seq 5, ASK seq 5, TRADE seq 6 and BID seq
								// 7 add four normal entries and three long ones: (BID5, ASK5),
								// TRADE6, and (BID7, null), which is flushed after the loop.
								if (prevTick != null)
								{
									if (ts.SequenceNumber == prevTick.SequenceNumber && ts.TypeId != prevTick.TypeId)
									{
										realTimeDataLong.Add(CreateCombinedTimeSalesInfo(prevTick, ts));
										if (longView)
										{
											numberOfChangedData++;
										}
										prevTick = null;
										// The matched tick is used up by the pair and must not
										// become the next pending tick.
										continue;
									}
									else
									{
										// Different sequence number or same type: the pending tick
										// is emitted alone before this tick is handled.
										realTimeDataLong.Add(CreateCombinedTimeSalesInfo(prevTick, null));
										if (longView)
										{
											numberOfChangedData++;
										}
									}
								}
								// Trades never pair and go into the long view as they are; any
								// other type waits for a partner.
								if (ts.TypeId == TimeSalesInfo_Fields.TRADE)
								{
									realTimeDataLong.Add(ts);
									if (longView)
									{
										numberOfChangedData++;
									}
									prevTick = null;
								}
								else
								{
									prevTick = ts;
								}
							}
						}
						// Flushes a tick that is still pending at the end of the range.
						if (prevTick != null)
						{
							realTimeDataLong.Add(CreateCombinedTimeSalesInfo(prevTick, null));
							if (longView)
							{
								numberOfChangedData++;
							}
						}
						lastRealTimeCount = currentRealTimeCount;
					}
					if (filtering == false)
					{
						int historicalCount = wrappedProvider.HistoricalCount;
						// A gap wider than FILTERING_JOB_SIZE goes to FilteringThread.RunSync in
						// chunks; a smaller gap is filtered inline into one block.
						if (((historicalCount - lastHistoricalDataCount) > FILTERING_JOB_SIZE))
						{
							filtering = true;
							filteringThread = new FilteringThread(this);
							filteringThread.RunSync();
						}
						else if (historicalCount > lastHistoricalDataCount)
						{
							FilteredBlock filteredBlock = new FilteredBlock(this, lastHistoricalDataCount, historicalCount);
							AddNewFilteredData(filteredBlock);
							lastHistoricalDataCount = historicalCount;
						}
					}
					// Sent even when the count is zero, for example when only historical blocks
					// were added.
					OnContentChanged(numberOfChangedData);
				}
			}
		}

		/// <summary>
		/// Merges a freshly filtered block into the block list. A new block is opened when none
		/// exists yet, when the last one has reached FILTERING_BLOCK_PREFFERED_SIZE, or when the
		/// sum would pass twice that; otherwise the results are appended to the last block.
		/// Example: a last block of 900 plus a new 300 gives 1200, so it is appended; a new 1200
		/// would give 2100, so a new block starts.
		/// </summary>
		private void AddNewFilteredData(FilteredBlock filteredBlock)
		{
			int blockSize = filteredBlock.size;
			// Empty results are dropped; the code below reads indexes[0] and indexes[blockSize -
			// 1].
			if (blockSize == 0)
			{
				return;
			}
			// historicalDataSize is tested first, which also keeps myLastBlock from being read
			// while it is still null.
			if (historicalDataSize == 0 || myLastBlock.size >= FILTERING_BLOCK_PREFFERED_SIZE || blockSize + myLastBlock.size > FILTERING_BLOCK_PREFFERED_SIZE * 2)
			{
				if (myLastBlockIndex != null)
				{
					// Retires the previous last block by the width of its unfiltered range: wide
					// blocks release their ticks and keep only raw indexes, while narrow ones join
					// the front of the LRU list with their ticks.
					if (myLastBlockIndex.lastIndex - myLastBlockIndex.firstIndex >= MIN_RANGE_KEEP_IN_MEMORY)
					{
						keepInMemoryBlocks.Add(myLastBlock);
						myLastBlock.ticks = null;
						myLastBlock.longTicks = null;
						myLastBlock.hasTicks = false;
					}
					else
					{
						lruBlocks.Insert(0, myLastBlock);
						if (lruBlocks.Count > MAX_LRU_BLOCKS)
						{
							lruBlocks.RemoveAt(lruBlocks.Count - 1);
						}
					}
				}
				FilteredBlockIndex prevBlockIndex = myLastBlockIndex;
				myLastBlock = filteredBlock;
				myLastBlockIndex = new FilteredBlockIndex(this);
				myLastBlock.blockIndex = myLastBlockIndex;
				myBlockIndexes.Add(myLastBlockIndex);
				myLastBlockIndex.firstIndex = filteredBlock.indexes[0];
				// Filtered ranges continue where the previous block ended, which keeps
				// myBlockIndexes contiguous for FindBlockIndex.
				myLastBlockIndex.firstFilteredIndex = (prevBlockIndex != null) ? prevBlockIndex.lastFilteredIndex : 0;
				myLastBlockIndex.firstLongFilteredIndex = (prevBlockIndex != null) ? prevBlockIndex.lastLongFilteredIndex : 0;
				myLastBlockIndex.lastFilteredIndex = myLastBlockIndex.firstFilteredIndex;
				myLastBlockIndex.lastLongFilteredIndex = myLastBlockIndex.firstLongFilteredIndex;
			}
			else
			{
				// Appending needs myLastBlock's tick lists, which GetFilteredBlock does not
				// release for this reason.
				myLastBlock.indexes.AddRange(filteredBlock.indexes);
				myLastBlock.longIndexes1.AddRange(filteredBlock.longIndexes1);
				myLastBlock.longIndexes2.AddRange(filteredBlock.longIndexes2);
				myLastBlock.ticks.AddRange(filteredBlock.ticks);
				myLastBlock.longTicks.AddRange(filteredBlock.longTicks);
				myLastBlock.size += blockSize;
			}
			// lastIndex is one past the last accepted raw index, so the unfiltered range is
			// half-open.
			myLastBlockIndex.lastIndex = filteredBlock.indexes[blockSize - 1] + 1;
			myLastBlockIndex.lastFilteredIndex += blockSize;
			// longIndexes1 has one entry per long-view tick, so its count is how much the long
			// view grows.
			myLastBlockIndex.lastLongFilteredIndex += filteredBlock.longIndexes1.Count;
			historicalDataSize += blockSize;
			historicalDataLongSize += filteredBlock.longIndexes1.Count;
		}

		/// <summary>
		/// This method has to be called only by transfer threads. Otherwise, deadlocks may occur. </summary>
		private void OnContentChanged(int numberOfDynamicalUpdates)
		{
			// The copy lets a listener add or remove listeners during its callback without
			// breaking the enumeration; the lock is re-entrant for the same thread.
			lock (myListeners)
			{
				foreach (TimeSalesListener tsl in new List<TimeSalesListener>(myListeners))
				{
					// A newPosition of -1 tells a listener of this type to scan onward from its
					// own last count.
					tsl.OnTimeSalesContentChanged(numberOfDynamicalUpdates, -1);
				}
			}
		}

		private void OnContentInvalidated()
		{
			lock (myListeners)
			{
				List<TimeSalesListener> copy = new List<TimeSalesListener>(myListeners);
				foreach (TimeSalesListener listener in copy)
				{
					listener.OnTimeSalesContentInvalidated();
				}
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual int Count
		{
			// With a filter, this is the active view's historical plus real-time total; without
			// one, it is the wrapped count, or historical plus the paused snapshot while paused.
			get
			{
				if (filter != null)
				{
					if (longView)
					{
						return historicalDataLongSize + realTimeDataLong.Count;
					}
					return historicalDataSize + realTimeData.Count;
				}
				if (wrappedProvider != null)
				{
					if (!paused)
					{
						return wrappedProvider.Count;
					}
					else
					{
						return wrappedProvider.HistoricalCount + pausedRealTimeCount;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual TimeSalesInfo FirstDownloadedTimeSalesData
		{
			get
			{
				return wrappedProvider.FirstDownloadedTimeSalesData;
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual TimeSalesInfo GetTimeSalesData(int index)
		{
			// Historical positions are read in reverse (histCount - 1 - index), and real-time
			// ticks follow in order. Example: with 10 historical ticks, index 0 reads historical 9
			// and index 12 reads real-time 2. Out of range gives null.
			if (filter == null)
			{
				return wrappedProvider.GetTimeSalesData(index);
			}

			if (index >= 0 && index < Count)
			{
				int histCount = HistoricalCount;
				if (index < histCount)
				{
					return GetHistoricalData(histCount - 1 - index);
				}
				else
				{
					return GetRealTimeData(index - histCount);
				}
			}
			return null;
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual void AddTimeSalesListener(TimeSalesListener timeSalesListener)
		{
			lock (myListeners)
			{
				myListeners.Add(timeSalesListener);
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual void RemoveTimeSalesListener(TimeSalesListener timeSalesListener)
		{
			lock (myListeners)
			{
				myListeners.Remove(timeSalesListener);
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual void RequestMoreData(int ticCount, bool cleanUpExistingData)
		{
			if (wrappedProvider != null)
			{
				wrappedProvider.RequestMoreData(ticCount, cleanUpExistingData);
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual void RequestMoreData()
		{
			if (wrappedProvider != null)
			{
				wrappedProvider.RequestMoreData();
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual int TotalTicsLimit
		{
			set
			{
				if (wrappedProvider != null)
				{
					wrappedProvider.TotalTicsLimit = value;
				}
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual bool TotalTicsLimitReached
		{
			get
			{
				return wrappedProvider != null && wrappedProvider.TotalTicsLimitReached;
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual double MinBlockTrade
		{
			get
			{
				if (wrappedProvider != null)
				{
					return wrappedProvider.MinBlockTrade;
				}
				return TimeSalesUtil.GetMinBlockTradeSize(null);
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual void Refresh()
		{
			if (wrappedProvider != null)
			{
				wrappedProvider.Refresh();
				refreshed = true;
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual bool UseCache()
		{
			if (wrappedProvider == null)
			{
				return false;
			}
			return wrappedProvider.UseCache();
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual object GetFieldValue(ActiveField activeField)
		{
			if (wrappedProvider == null)
			{
				return null;
			}
			return wrappedProvider.GetFieldValue(activeField);
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual int GetIntFieldValue(ActiveField activeField)
		{
			if (wrappedProvider == null)
			{
				return Price.undefinedInt;
			}
			return wrappedProvider.GetIntFieldValue(activeField);
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual double GetDoubleFieldValue(ActiveField activeField)
		{
			if (wrappedProvider == null)
			{
				return Price.undefined;
			}
			return wrappedProvider.GetDoubleFieldValue(activeField);
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual int TimeDisplayType
		{
			// Pushes the new type to the wrapped provider, then to the tick objects this class
			// holds itself: the long real-time ticks and the caches of loaded blocks. realTimeData
			// is not walked because its entries come straight from the wrapped provider, and
			// blocks without ticks hold no objects.
			set
			{
				if (wrappedProvider != null)
				{
					wrappedProvider.TimeDisplayType = value;
				}
				foreach (TimeSalesInfo ts in realTimeDataLong)
				{
					ts.OnTimeZoneChanged(value, null);
				}
				foreach (FilteredBlock block in lruBlocks)
				{
					if (block.hasTicks)
					{
						ApplyTimeDisplayTypeToBlock(block, value);
					}
				}
				if (myLastBlock != null && myLastBlock.hasTicks)
				{
					ApplyTimeDisplayTypeToBlock(myLastBlock, value);
				}
				foreach (FilteredBlock block in keepInMemoryBlocks)
				{
					if (block.hasTicks)
					{
						ApplyTimeDisplayTypeToBlock(block, value);
					}
				}
			}
		}

		private void ApplyTimeDisplayTypeToBlock(FilteredBlock block, int timeDisplayType)
		{
			foreach (TimeSalesInfo ts in block.ticks)
			{
				ts.OnTimeZoneChanged(timeDisplayType, null);
			}
			foreach (TimeSalesInfo ts in block.longTicks)
			{
				ts.OnTimeZoneChanged(timeDisplayType, null);
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual void AddStatusListener(StatusListener statusListener)
		{
			if (wrappedProvider != null)
			{
				wrappedProvider.AddStatusListener(statusListener);
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual int Status
		{
			get
			{
				return wrappedProvider.Status;
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual StatusDescription StatusDescription
		{
			get
			{
				return wrappedProvider.StatusDescription;
			}
		}

		/// <summary>
		/// See interface definition for contractual information. </summary>
		public virtual void RemoveStatusListener(StatusListener statusListener)
		{
			if (wrappedProvider != null)
			{
				wrappedProvider.RemoveStatusListener(statusListener);
			}
		}

		/// <summary>
		/// Releases resources allocated by this object. </summary>
		public virtual void Dispose()
		{
			// Unsubscribes first and then disposes the wrapped provider, which this object
			// therefore owns.
			if (wrappedProvider != null)
			{
				wrappedProvider.RemoveTimeSalesListener(this);
				wrappedProvider.Dispose();
			}
		}
		/// <summary>
		/// Filtered historical count in the active view; passes through to the wrapped provider
		/// without a filter.
		/// </summary>
		public virtual int HistoricalCount
		{
			get
			{
				if (filter == null)
				{
					return wrappedProvider.HistoricalCount;
				}
				else
				{
					if (longView)
					{
						return historicalDataLongSize;
					}
					else
					{
						return historicalDataSize;
					}
				}
			}
		}

		/// <summary>
		/// Finds the block that holds the view position and turns that position into an offset
		/// within the block. It then returns a cached tick or rebuilds one from raw indexes; an
		/// offset past the block's data gives null.
		/// </summary>
		public virtual TimeSalesInfo GetHistoricalData(int index)
		{
			if (filter == null)
			{
				return wrappedProvider.GetHistoricalData(index);
			}
			FilteredBlock block = GetFilteredBlock(index);
			FilteredBlockIndex blockIndex = block.blockIndex;
			if (longView)
			{
				index -= blockIndex.firstLongFilteredIndex;
				if (block.hasTicks)
				{
					if (block.longTicks.Count <= index)
					{
						return null;
					}
					return block.longTicks[index];
				}
				else
				{
					// Without cached ticks, the long entry is rebuilt from its index pair: (40,
					// 40) returns raw tick 40, (41, 42) combines 41 and 42, and (43, -1) combines
					// 43 with null.
					int index1 = (block.longIndexes1.Count > index) ? block.longIndexes1[index] : -1;
					int index2 = (block.longIndexes2.Count > index) ? block.longIndexes2[index] : -1;
					if (index1 == -1 && index2 == -1)
					{
						return null;
					}
					if (index1 == index2)
					{
						return wrappedProvider.GetHistoricalData(index1);
					}
					TimeSalesInfo tick1 = wrappedProvider.GetHistoricalData(index1);
					TimeSalesInfo tick2 = (index2 != -1) ? wrappedProvider.GetHistoricalData(index2) : null;
					return CreateCombinedTimeSalesInfo(tick1, tick2);
				}
			}
			else
			{
				index -= blockIndex.firstFilteredIndex;
				if (block.hasTicks)
				{
					if (block.ticks.Count <= index)
					{
						return null;
					}
					return block.ticks[index];
				}
				else
				{
					if (block.indexes.Count <= index)
					{
						return null;
					}
					return wrappedProvider.GetHistoricalData(block.indexes[index]);
				}
			}
		}

		private bool CheckBlocks()
		{
			for (int i = 0; i < lruBlocks.Count; i++)
			{
				if (lruBlocks[i] != null)
				{
					if (lruBlocks[i].hasTicks && lruBlocks[i].size != lruBlocks[i].ticks.Count)
					{
						return false;
					}
					if (lruBlocks[i].hasTicks && lruBlocks[i].indexes.Count != lruBlocks[i].ticks.Count)
					{
						return false;
					}
					if (lruBlocks[i].size - (lruBlocks[i].blockIndex.lastFilteredIndex - lruBlocks[i].blockIndex.firstFilteredIndex) != 0)
					{
						return false;
					}
					if (lruBlocks[i].hasTicks && lruBlocks[i].longTicks.Count - (lruBlocks[i].blockIndex.lastLongFilteredIndex - lruBlocks[i].blockIndex.firstLongFilteredIndex) != 0)
					{
						return false;
					}
				}
			}
			return true;
		}

		private bool CheckBlock(FilteredBlock fb)
		{
			if (fb != null)
			{
				if (fb.size != fb.ticks.Count)
				{
					return false;
				}
				if (fb.indexes.Count != fb.ticks.Count)
				{
					return false;
				}
				if (fb.blockIndex == null)
				{
					return true;
				}
				if (fb.size - (fb.blockIndex.lastFilteredIndex - fb.blockIndex.firstFilteredIndex) != 0)
				{
					return false;
				}
				if (fb.longTicks.Count - (fb.blockIndex.lastLongFilteredIndex - fb.blockIndex.firstLongFilteredIndex) != 0)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Searches in order: the LRU head, the rest of the LRU list (a hit moves to the front),
		/// the last block, the keep-in-memory blocks, and finally a binary search that refilters
		/// the block's raw range to rebuild its ticks. The block found goes to the LRU front, and
		/// the previous head releases its ticks.
		/// </summary>
		private FilteredBlock GetFilteredBlock(int index)
		{
			FilteredBlock prevBlock = null;
			if (lruBlocks.Count > 0)
			{
				prevBlock = lruBlocks[0];
				if (CheckIndex(index, prevBlock.blockIndex))
				{
					return prevBlock;
				}
			}
			FilteredBlock tmpBlock = null;
			for (int i = 1; i < lruBlocks.Count; i++)
			{
				if (CheckIndex(index, lruBlocks[i].blockIndex))
				{
					tmpBlock = lruBlocks[i];
					lruBlocks.RemoveAt(i);
					break;
				}
			}
			if (tmpBlock == null)
			{
				if (CheckIndex(index, myLastBlockIndex))
				{
					tmpBlock = myLastBlock;
				}
				else
				{
					for (int i = 0; i < keepInMemoryBlocks.Count; i++)
					{
						if (CheckIndex(index, keepInMemoryBlocks[i].blockIndex))
						{
							tmpBlock = keepInMemoryBlocks[i];
							break;
						}
					}
				}
			}
			if (tmpBlock == null)
			{
				FilteredBlockIndex blockIndex = FindBlockIndex(index);
				if (blockIndex != null)
				{
					tmpBlock = new FilteredBlock(this, blockIndex.firstIndex, blockIndex.lastIndex);
					tmpBlock.blockIndex = blockIndex;
				}
				else
				{
					// With no blocks at all, an empty block over range 0..0 without a blockIndex
					// is used.
					tmpBlock = new FilteredBlock(this, 0, 0);
				}
			}
			// myLastBlock keeps its ticks because AddNewFilteredData appends to them.
			if (prevBlock != null && prevBlock.hasTicks && (object)prevBlock != myLastBlock)
			{
				prevBlock.hasTicks = false;
				prevBlock.ticks = null;
				prevBlock.longTicks = null;
			}
			lruBlocks.Insert(0, tmpBlock);
			if (lruBlocks.Count > MAX_LRU_BLOCKS)
			{
				lruBlocks.RemoveAt(lruBlocks.Count - 1);
			}
			return tmpBlock;
		}

		/// <summary>
		/// Example: ranges [0,1000), [1000,1800) and [1800,2500) with index 1900. Mid 1 ends at
		/// 1800, which is not past 1900, so start becomes 2, the loop ends and range 2 is returned.
		/// When the loop ends without a hit, the entry at startIndex is returned without a range
		/// check.
		/// </summary>
		private FilteredBlockIndex FindBlockIndex(int index)
		{
			// Executing binary search through myBlockIndexes list.
			// myBlockIndexes are sorted both by firstIndex field and by lastIndex field.
			if (myBlockIndexes.Count == 0)
			{
				return null;
			}
			int startIndex = 0;
			int endIndex = myBlockIndexes.Count - 1;
			while (startIndex < endIndex)
			{
				int mid = (startIndex + endIndex) / 2;
				FilteredBlockIndex checkIndex = myBlockIndexes[mid];
				if (!longView && checkIndex.firstFilteredIndex > index ||
					longView && checkIndex.firstLongFilteredIndex > index)
				{
					endIndex = mid - 1;
				}
				else if (!longView && checkIndex.lastFilteredIndex <= index ||
						 longView && checkIndex.lastLongFilteredIndex <= index)
				{
					startIndex = mid + 1;
				}
				else
				{
					return checkIndex;
				}
			}
			return myBlockIndexes[startIndex];
		}


		/// <summary>
		/// Half-open test of a view position against a block's range in the active view; a null
		/// index never matches.
		/// </summary>
		private bool CheckIndex(int index, FilteredBlockIndex blockIndex)
		{
			if (blockIndex == null)
			{
				return false;
			}
			return !longView && blockIndex.firstFilteredIndex <= index && index < blockIndex.lastFilteredIndex ||
					longView && blockIndex.firstLongFilteredIndex <= index && index < blockIndex.lastLongFilteredIndex;
		}
		public virtual bool HistoricalDataComplete
		{
			get
			{
				return wrappedProvider.HistoricalDataComplete;
			}
		}

		public virtual int RealTimeCount
		{
			get
			{
				if (filter == null)
				{
					if (paused)
					{
						return pausedRealTimeCount;
					}
					else
					{
						return wrappedProvider.RealTimeCount;
					}
				}
				else
				{
					if (!longView)
					{
						return realTimeData.Count;
					}
					else
					{
						return realTimeDataLong.Count;
					}
				}
			}
		}

		public virtual TimeSalesInfo GetRealTimeData(int index)
		{
			if (filter == null)
			{
				return wrappedProvider.GetRealTimeData(index);
			}
			else
			{
				if (!longView)
				{
					return realTimeData[index];
				}
				else
				{
					return realTimeDataLong[index];
				}
			}
		}

		public virtual bool Filtering
		{
			get
			{
				return filtering;
			}
		}

		/// <summary>
		/// Only changes which view is read; both views are always maintained.
		/// </summary>
		public virtual bool LongView
		{
			set
			{
				longView = value;
			}
			get
			{
				return longView;
			}
		}

		public virtual int PercentDone
		{
			get
			{
				return percentDone;
			}
		}

		/// <summary>
		/// Pausing captures the wrapped real-time count; unpausing filters whatever arrived in the
		/// meantime. Both paths read wrappedProvider.
		/// </summary>
		public virtual bool Paused
		{
			set
			{
				paused = value;
				if (value)
				{
					pausedRealTimeCount = wrappedProvider.RealTimeCount;
				}
				else
				{
					FilterNewData();
				}
			}
			get
			{
				return paused;
			}
		}

		public virtual TimeSalesProvider_HighLowPrice IsHighLowPrice(TimeSalesInfo tick)
		{
			if (wrappedProvider == null)
			{
				return TimeSalesProvider_HighLowPrice.NONE;
			}
			return wrappedProvider.IsHighLowPrice(tick);
		}

		/// <summary>
		/// Result of filtering one raw historical range: the raw indexes of accepted ticks and,
		/// while hasTicks is set, the tick objects themselves, for both views. Once the ticks are
		/// released, reads go back to the wrapped provider through the indexes.
		/// </summary>
		private class FilteredBlock
		{
			private readonly FilteredTimeSalesProvider outerInstance;

			internal int size;
			internal FilteredBlockIndex blockIndex;
			internal bool hasTicks = true;
			internal List<int> indexes = new List<int>();
			internal List<TimeSalesInfo> ticks = new List<TimeSalesInfo>();
			/// <summary>
			/// Long-view entries as raw index pairs: (i, i) for a trade, (first, partner) for a
			/// bid/ask pair, and (i, -1) for an unpaired tick.
			/// </summary>
			internal List<int> longIndexes1 = new List<int>();
			internal List<int> longIndexes2 = new List<int>();
			internal List<TimeSalesInfo> longTicks = new List<TimeSalesInfo>();
			internal FilteredBlock(FilteredTimeSalesProvider outerInstance)
			{
				this.outerInstance = outerInstance;
			}
			internal FilteredBlock(FilteredTimeSalesProvider outerInstance, int startIndex, int endIndex)
			{
				this.outerInstance = outerInstance;
				Filter(startIndex, endIndex);
			}

			/// <summary>
			/// Uses the same pairing as the real-time pass in FilterNewData, but records raw
			/// positions next to each tick. size is the count of accepted ticks, which is the
			/// block's length in the normal view.
			/// </summary>
			internal virtual void Filter(int startIndex, int endIndex)
			{
				TimeSalesInfo prevTick = null;
				int prevTickIndex = -1;
				for (int i = startIndex; i < endIndex; i++)
				{
					TimeSalesInfo ts = outerInstance.wrappedProvider.GetHistoricalData(i);
					if (outerInstance.filter.IsCondition(ts, outerInstance))
					{
						indexes.Add(i);
						ticks.Add(ts);

						if (prevTick != null)
						{
							if (ts.SequenceNumber == prevTick.SequenceNumber && ts.TypeId != prevTick.TypeId)
							{
								longIndexes1.Add(prevTickIndex);
								longIndexes2.Add(i);
								longTicks.Add(outerInstance.CreateCombinedTimeSalesInfo(prevTick, ts));
								prevTick = null;
								continue;
							}
							else
							{
								longIndexes1.Add(prevTickIndex);
								longIndexes2.Add(-1);
								longTicks.Add(outerInstance.CreateCombinedTimeSalesInfo(prevTick, null));
							}
						}
						if (ts.TypeId == TimeSalesInfo_Fields.TRADE)
						{
							longIndexes1.Add(i);
							longIndexes2.Add(i);
							longTicks.Add(ts);
							prevTick = null;
						}
						else
						{
							prevTick = ts;
							prevTickIndex = i;
						}
					}
				}
				if (prevTick != null)
				{
					longIndexes1.Add(prevTickIndex);
					longIndexes2.Add(-1);
					longTicks.Add(outerInstance.CreateCombinedTimeSalesInfo(prevTick, null));
				}
				size = indexes.Count;
			}
		}

		/// <summary>
		/// Half-open ranges of one block: firstIndex..lastIndex in unfiltered historical positions,
		/// plus its spans in the normal and long filtered views. Consecutive blocks share
		/// boundaries, so one block's last filtered index is the next block's first.
		/// </summary>
		private class FilteredBlockIndex
		{
			private readonly FilteredTimeSalesProvider outerInstance;

			internal int firstIndex;
			internal int lastIndex;
			internal int firstFilteredIndex;
			internal int lastFilteredIndex;
			internal int firstLongFilteredIndex;
			internal int lastLongFilteredIndex;
			public FilteredBlockIndex(FilteredTimeSalesProvider outerInstance)
			{
				this.outerInstance = outerInstance;
			}
		}

		/// <summary>
		/// Filters history in chunks of FILTERING_JOB_SIZE raw ticks, either inline through RunSync
		/// or on a background thread through Start. Each chunk advances lastHistoricalDataCount
		/// under filteringLock and is merged through HistoricalTicsMerger.
		/// </summary>
		private class FilteringThread
		{
			private readonly FilteredTimeSalesProvider outerInstance;

			internal bool filteringFinished = false;
			/// <summary>
			/// Set by RecacheFilteredData; Run stops, and pending mergers discard their blocks.
			/// </summary>
			internal bool stopWork = false;
			private System.Threading.Thread myThread;
			public FilteringThread(FilteredTimeSalesProvider outerInstance)
			{
				this.outerInstance = outerInstance;
			}
			public virtual void Start()
			{
				myThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Run));
				myThread.IsBackground = true;
				myThread.Name = "TSFiltering";
				myThread.Start();
			}

			public virtual void RunSync()
			{
				lock (outerInstance.filteringLock)
				{
					int endIndex = outerInstance.wrappedProvider.HistoricalCount;
					if (endIndex == outerInstance.lastHistoricalDataCount)
					{
						filteringFinished = true;
						return;
					}
					if ((endIndex - outerInstance.lastHistoricalDataCount) > FilteredTimeSalesProvider.FILTERING_JOB_SIZE)
					{
						endIndex = outerInstance.lastHistoricalDataCount + FilteredTimeSalesProvider.FILTERING_JOB_SIZE;
						// If the chunk would end between two ticks that share a sequence number,
						// it takes one more tick so the pair is filtered together.
						if (outerInstance.wrappedProvider.GetHistoricalData(endIndex - 1).SequenceNumber == outerInstance.wrappedProvider.GetHistoricalData(endIndex).SequenceNumber)
						{
							endIndex++;
						}
					}
					FilteredBlock filteredBlock = new FilteredBlock(outerInstance, outerInstance.lastHistoricalDataCount, endIndex);
					outerInstance.lastHistoricalDataCount = endIndex;
					if (filteredBlock.size > 0 || filteringFinished)
					{
						(new HistoricalTicsMerger(this, filteredBlock)).Run();
					}
				}
			}

			/// <summary>
			/// Loops until history is caught up, stopping early when no listeners remain or
			/// stopWork is set. percentDone shows progress before each chunk, and merges are handed
			/// to MessageQueuePoster.Post instead of running on this thread.
			/// </summary>
			public virtual void Run()
			{
				while (!filteringFinished)
				{

					lock (outerInstance.myListeners)
					{
						if (outerInstance.myListeners.Count == 0)
						{
							outerInstance.filtering = false;
							break;
						}
					}
					lock (outerInstance.filteringLock)
					{
						if (stopWork)
						{
							break;
						}
						outerInstance.percentDone = (outerInstance.lastHistoricalDataCount * 100) / (outerInstance.wrappedProvider.HistoricalCount);
						int endIndex = outerInstance.wrappedProvider.HistoricalCount;
						if (endIndex == outerInstance.lastHistoricalDataCount)
						{
							filteringFinished = true;
							break;
						}
						if ((endIndex - outerInstance.lastHistoricalDataCount) > FilteredTimeSalesProvider.FILTERING_JOB_SIZE)
						{
							endIndex = outerInstance.lastHistoricalDataCount + FilteredTimeSalesProvider.FILTERING_JOB_SIZE;
							if (outerInstance.wrappedProvider.GetHistoricalData(endIndex - 1).SequenceNumber == outerInstance.wrappedProvider.GetHistoricalData(endIndex).SequenceNumber)
							{
								endIndex++;
							}
						}
						FilteredBlock filteredBlock = new FilteredBlock(outerInstance, outerInstance.lastHistoricalDataCount, endIndex);
						outerInstance.lastHistoricalDataCount = endIndex;
						// Marks the last chunk so that its merger clears filtering and
						// filteringThread.
						if (endIndex == outerInstance.wrappedProvider.HistoricalCount)
						{
							filteringFinished = true;
						}
						if (filteredBlock.size > 0 || filteringFinished)
						{
							MessageQueuePoster.Post(new Action(new HistoricalTicsMerger(this, filteredBlock).Run));
						}
					}

				}
			}

			/// <summary>
			/// HistoricalTicsMerger performs merge of the filtering results to the FilteredTimeSalesProvider. </summary>
			private class HistoricalTicsMerger
			{
				private readonly FilteredTimeSalesProvider.FilteringThread outerInstance;

				internal FilteredBlock filteredBlock;
				internal HistoricalTicsMerger(FilteredTimeSalesProvider.FilteringThread outerInstance, FilteredBlock filteredBlock)
				{
					this.outerInstance = outerInstance;
					this.filteredBlock = filteredBlock;
				}

				/// <summary>
				/// Skips blocks from a stopped worker, because RecacheFilteredData has already
				/// reset the caches they would extend. Reports 0 changes so that listeners re-read
				/// the counts.
				/// </summary>
				public virtual void Run()
				{
					if (outerInstance.stopWork)
					{
						return;
					}
					outerInstance.outerInstance.AddNewFilteredData(filteredBlock);

					if (outerInstance.filteringFinished)
					{
						outerInstance.outerInstance.filtering = false;
						outerInstance.outerInstance.filteringThread = null;
					}
					outerInstance.outerInstance.OnContentChanged(0);
				}
			}
		}
	}

}
