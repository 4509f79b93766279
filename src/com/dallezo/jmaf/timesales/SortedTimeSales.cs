/*
 * Presents the rows of a time-and-sales provider either newest first or in an order sorted by one
 * field, mapping each view position back to a provider index. Sort groups provider indexes by
 * field value in a SortedDictionary and lays the groups out as consecutive blocks.
 * GetTimeSalesData then finds the block that holds a view position. Large sorts run on a
 * background thread and report progress through PercentDone to the listeners. The mapping is used
 * only while paused; when not paused, reads skip the blocks and go straight to the provider in
 * reverse.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace com.dallezo.jmaf.timesales
{
	
	public class SortedTimeSales
	{
        /// <summary>
        /// Providers with at most this many rows (16384) are sorted on the calling thread; larger
        /// ones get a background thread.
        /// </summary>
        private const int SORT_THRESHOLD = 16 * 1024;

        /// <summary>
        /// Progress is reported when the loop index is a multiple of 32768, that is, when its low
        /// 15 bits are all zero.
        /// </summary>
        private const int SORT_NOTIFY_MASK = 32 * 1024 - 1;
        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(SortedTimeSales));

        private TimeSalesProvider timeSalesProvider;
        private TimeSalesField sortField = TimeSalesFields.DATE;
        private bool ascending = false;
        private bool paused = false;
        private bool sorting = false;
        /// <summary>
        /// Last progress value, in the range 0 to 100, sent to the listeners.
        /// </summary>
        private int percentDone = 0;
		
		private HashSet<SortedTimeSalesListener> listeners = new HashSet<SortedTimeSalesListener>();

		/// <summary>
		/// Blocks in ascending field order, each covering a consecutive range of view positions;
		/// null when the view needs no block lookup.
		/// </summary>
		private List<SortedBlock> sortedBlocks = null;
        /// <summary>
        /// Remembers the block that served the previous lookup, and its position in sortedBlocks,
        /// so reading neighbouring rows avoids a binary search.
        /// </summary>
        private SortedBlock lastUsedBlock = null;
		private int lastUsedBlockIndex ;
		/// <summary>
		/// Number of rows in the paused view; after a field sort it leaves out rows whose field
		/// value is null.
		/// </summary>
		private int count = 0;
		private Thread mySortThread;

		public SortedTimeSales(TimeSalesProvider timeSalesProvider)
		{
			this.timeSalesProvider = timeSalesProvider;
		}
		
		/// <summary>
		/// Returns to the default view (date, descending, all provider rows) and leaves the object
		/// paused. The Paused setter also calls this.
		/// </summary>
		public virtual void  Reset()
		{
			sortField = TimeSalesFields.DATE;
			ascending = false;
			count = timeSalesProvider.Count;
			sortedBlocks = null;
            paused = true;
		}

        public virtual void SetSortCriteria(TimeSalesField sortField, bool ascending)
        {
            TimeSalesField oldSortField = this.sortField;
            this.sortField = sortField;
            this.ascending = ascending;
            // A change of direction alone needs no re-sort, because GetTimeSalesData flips the
            // position at read time.
            if (sortField == oldSortField)
            {
                return;
            }
            Sort();
        }
		
		/// <summary>
		/// One run of rows that share the same field value. firstIndex and lastIndex are inclusive
		/// view positions. indexes holds the provider indexes of those rows in provider order, so
		/// its length is lastIndex - firstIndex + 1.
		/// </summary>
		private class SortedBlock
		{
			private void  InitBlock(SortedTimeSales enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private SortedTimeSales enclosingInstance;
            internal int firstIndex;
			internal int lastIndex;
			internal List<int> indexes;
			internal SortedBlock(SortedTimeSales enclosingInstance, int firstIndex, int lastIndex, List<int> indexes)
			{
				InitBlock(enclosingInstance);
				this.firstIndex = firstIndex;
				this.lastIndex = lastIndex;
				this.indexes = indexes;
			}
		}
		
		public virtual void  Sort()
		{
            // Date and time follow provider order, so no blocks are built and positions map
            // straight onto provider indexes.
            if (sortField == TimeSalesFields.DATE || sortField == TimeSalesFields.TIME)
            {
                count = timeSalesProvider.Count;
                sortedBlocks = null;
                return;
            }
			
			sorting = true;
			// Count stays 0 until DoSort finishes, so a paused reader sees an empty view instead
			// of half-built blocks.
			count = 0;
			if (timeSalesProvider.Count <= SORT_THRESHOLD)
			{
				DoSort();
				return ;
			}
			// The thread is a background thread, so it does not keep the process alive.
			mySortThread = new Thread(new ThreadStart(DoSort));
			mySortThread.Name = "TSSort";
			mySortThread.IsBackground = true;
			mySortThread.Start();
		}
		
	    private void DoSort()
	    {
		    DateTime utc = DateTime.UtcNow;
            SortedDictionary<IComparable, List<int>> map = new SortedDictionary<IComparable, List<int>>();

		    int size = timeSalesProvider.Count;

		    // Provider rows often repeat the previous value, so keeping the last key and its list
		    // skips the dictionary lookup for each such row.
		    IComparable prevFieldValue = null;
		    List<int> list = null;

		    for (int i = 0; i < size; i++)
		    {
			    // Example: with 65536 rows this reports 0 at i = 0 and 50 at i = 32768.
			    if ((i & SORT_NOTIFY_MASK) == 0)
			    {
				    PercentDone = i * 100 / size;
			    }

			    TimeSalesInfo timeSalesInfo = timeSalesProvider.GetTimeSalesData(i);
			    IComparable fieldValue = GetTimeSalesFieldValue(timeSalesInfo, sortField);
			    // Rows with a null value (a null tick or an unlisted field) are left out of every
			    // block.
			    if (fieldValue != null)
			    {
				    if (!fieldValue.Equals(prevFieldValue))
				    {
					    if (!map.TryGetValue(fieldValue, out list) || list == null)
					    {
						    list = new List<int>();
						    map[fieldValue] = list;
					    }
					    prevFieldValue = fieldValue;
				    }
				    // Rows are appended in provider order, so rows with equal values keep their
				    // provider order.
				    list.Add(i);
			    }
		    }

		    // Example: keys 1.0 -> [3, 5] and 2.0 -> [0] give blocks 0..1 and 2..2 and a count of
		    // 3.
		    List<SortedBlock> blocks = new List<SortedBlock>();
		    int v = 0;
		    foreach (List<int> indexes in map.Values)
		    {
			    int v1 = v + indexes.Count - 1;
			    blocks.Add(new SortedBlock(this, v, v1, indexes));
			    v = v1 + 1;
		    }

		    // The cache is cleared before the new blocks are published, since its index would
		    // point into the old list.
		    lastUsedBlock = null;
		    sortedBlocks = blocks;
		    count = v;

		    DateTime now = DateTime.UtcNow;
		    logger.debug("Sort time: " + (now - utc).TotalMilliseconds + "ms");

		    // Clearing the flag before the 100 percent report means listeners see Sorting as false
		    // when they get the final value.
		    sorting = false;
		    PercentDone = 100;
	    }

		/// <summary>
		/// Returns the comparable key of one field for sorting. A missing bid or ask side gives 0.0
		/// for prices and an empty string for exchanges. A null tick or an unlisted field gives
		/// null.
		/// </summary>
		private IComparable GetTimeSalesFieldValue(TimeSalesInfo timeSalesInfo, TimeSalesField field)
		{
			if (timeSalesInfo == null)
			{
				return null;
			}
			
			if (field == TimeSalesFields.TYPE)
				return timeSalesInfo.ShortType;
			else if (field == TimeSalesFields.PRICE)
				return timeSalesInfo.Price;
			else if (field == TimeSalesFields.SIZE)
				return timeSalesInfo.Size;
			else if (field == TimeSalesFields.VALUE)
				return timeSalesInfo.Price * timeSalesInfo.Size;
			else if (field == TimeSalesFields.EXCH)
				return timeSalesInfo.Exchange;
			else if (field == TimeSalesFields.BID_PRICE)
				return timeSalesInfo.Bid != null?timeSalesInfo.Bid.Price:0.0;
			else if (field == TimeSalesFields.BID_EXCH)
				return timeSalesInfo.Bid != null?timeSalesInfo.Bid.Exchange:new System.String(new char[]{});
			else if (field == TimeSalesFields.ASK_PRICE)
				return timeSalesInfo.Ask != null?timeSalesInfo.Ask.Price:0.0;
			else if (field == TimeSalesFields.ASK_EXCH)
				return timeSalesInfo.Ask != null?timeSalesInfo.Ask.Exchange:new System.String(new char[]{});
			else if (field == TimeSalesFields.SIZES)
			{
				// Ticks with TypeId 2 get 0.0. Other ticks get the larger of bid and ask size, so
				// bid 300 and ask 500 give 500.
				if (timeSalesInfo.TypeId == 2)
					return 0.0;
				double size = timeSalesInfo.Bid != null?timeSalesInfo.Bid.Size:0.0;
				if (timeSalesInfo.Ask != null && timeSalesInfo.Ask.Size > size)
				    size = timeSalesInfo.Ask.Size;
				return size;
			}
			else if (field == TimeSalesFields.SEQUENCE_NUMBER)
			{
				// Sequence numbers of zero or below all sort as 0.
				long number = timeSalesInfo.SequenceNumber;
				return number <= 0 ? 0 : number;
			}
			else if (field == TimeSalesFields.CONDITIONS)
				return timeSalesInfo.Qualifiers;
            else if (field == TimeSalesFields.BUYER_ID)
                return timeSalesInfo.BuyerID;
            else if (field == TimeSalesFields.SELLER_ID)
                return timeSalesInfo.SellerID;
            else if (field == TimeSalesFields.DATE)
                return timeSalesInfo.DateTime;
            else if (field == TimeSalesFields.TIME)
                return timeSalesInfo.DateTime;
			else
			return null;
		}
		
		/// <summary>
		/// Maps a view position to a tick. When not paused, position 0 is the provider's last row.
		/// When paused and descending, the position is mirrored within count (with count 10,
		/// position 0 becomes 9) before the date/time shortcut or the block lookup. Returns null
		/// when no block holds the position.
		/// </summary>
		public virtual TimeSalesInfo GetTimeSalesData(System.Int32 index)
		{
			if (!paused)
            {
                return timeSalesProvider.GetTimeSalesData(timeSalesProvider.Count - index - 1);
            }

		    if (!ascending)
            {
                index = count - index - 1;
            }

		    if (sortField == TimeSalesFields.DATE || sortField == TimeSalesFields.TIME)
            {
                return timeSalesProvider.GetTimeSalesData(index);
            }

		    /* Check for the last used block. No synchronization required. */
			if (lastUsedBlock != null)
			{
				if (IsIndexInBlock(index, lastUsedBlock))
				{
					return GetTimeSalesDataFromBlock(index, lastUsedBlock);
				}
				// Tries the next block, then the previous one, before falling back to binary
				// search.
				int i = lastUsedBlockIndex + 1;
                SortedBlock block = i < sortedBlocks.Count ? sortedBlocks[i] : null;
				if (IsIndexInBlock(index, block))
				{
					lastUsedBlockIndex = i;
					lastUsedBlock = block;
					return GetTimeSalesDataFromBlock(index, block);
				}
				i = lastUsedBlockIndex - 1;
			    block = i >= 0 ? sortedBlocks[i] : null;
				if (IsIndexInBlock(index, block))
				{
					lastUsedBlockIndex = i;
					lastUsedBlock = block;
					return GetTimeSalesDataFromBlock(index, block);
				}
			}
			
			/* A binary search. */
			int l = 0, r = sortedBlocks.Count - 1;
			// Blocks are ordered by firstIndex and do not overlap, so each step halves the
			// remaining range.
			while (l <= r)
			{
			    int m = (l + r) / 2;
			    SortedBlock block = sortedBlocks[m];
			    if (index < block.firstIndex)
					r = m - 1;
			    else if (index > block.lastIndex)
					l = m + 1;
			    else
			    {
				    lastUsedBlockIndex = m;
			        lastUsedBlock = block;
			        return GetTimeSalesDataFromBlock(index, block);
			    }
			}
			return null;
		}
		
		private bool IsIndexInBlock(int index, SortedBlock block)
		{
			return (block != null) && (index >= block.firstIndex) && (index <= block.lastIndex);
		}
		
		private TimeSalesInfo GetTimeSalesDataFromBlock(int index, SortedBlock block)
		{
			// The offset inside the block picks the provider index: position 1 in block 0..1 with
			// [3, 5] reads provider row 5.
			return timeSalesProvider.GetTimeSalesData(block.indexes[index - block.firstIndex]);
		}
		
		public virtual System.Int32 Count
		{
			get
			{
				// When not paused, the view always shows every provider row.
				if (!paused)
					return timeSalesProvider.Count;
				return count;
			}
		}
        public virtual TimeSalesField SortField => sortField;

        public virtual bool Ascending => ascending;

        public virtual bool Paused
		{
			get
			{
				return paused;
			}
			
			// Pausing resets to the default date view. Unpausing drops the blocks, since reads
			// then go straight to the provider.
			set
			{
				paused = value;
				if (value)
				{
					Reset();
				}
				else
				{
					sortedBlocks = null;
				}
			}
		}

		public virtual bool Sorting => sorting;

        public virtual int PercentDone
		{
			get
			{
				return percentDone;
			}
			
			// Each assignment notifies listeners synchronously on the setting thread, which for
			// large sorts is the sort thread.
			set
			{
				percentDone = value;
				NotifyListeners();
			}
		}
		
		public virtual void AddListener(SortedTimeSalesListener listener)
		{
			lock (listeners)
			{
				listeners.Add(listener);
			}
		}
		
		public virtual void RemoveListener(SortedTimeSalesListener listener)
		{
			lock (listeners)
			{
				listeners.Remove(listener);
			}
		}
		
		public virtual void NotifyListeners()
		{
			List<SortedTimeSalesListener> snapshot;
			lock (listeners)
			{
				// Listeners are called on a copy taken under the lock, so a callback can add or
				// remove listeners and the lock is not held during callbacks.
				snapshot = new List<SortedTimeSalesListener>(listeners);
			}
			foreach (SortedTimeSalesListener listener in snapshot)
			{
				listener.SortUpdated(percentDone);
			}
		}
	}
}
