using System;
using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	/// <summary>
	/// Iterator that evaluates a study's functions bar by bar over an input iterator; values are
	/// computed lazily on first read and then advanced incrementally on Increment.
	/// </summary>
	public class StudyIterator : MarshalByRefObject, TimeSeriesIterator {
	    private TimeSeriesSuite.TimeSeriesIterator myInputIterator;
		private bool myValuesComputed;	// Determines whether we need to compute values after Decrement()
		private FieldAndFunctionPair[] myFieldAndFunctionPairs;		// Mapping fields to appropriate VectorFunction's
		private readonly VectorFunction[] myFunctionsCache;
		private readonly VectorFunction[] myFunctionsListInTraversalOrder;
	    private readonly StudyTimeSeriesDataSource myDataSource;

	    public StudyIterator(TimeSeriesSuite.TimeSeriesIterator inputIterator, StudyTimeSeriesDataSource dataSource) {
            // The pairs are requested for this particular input iterator, so each iterator gets
            // its own function instances.
            myFieldAndFunctionPairs = dataSource.GetFieldAndFunctionPairs(inputIterator);
	        myInputIterator = inputIterator;

	        // Make sure special field ETSCKUseSettleWhereNoOHLC is set on the input iterator
	        TimeSeriesIteratorWithContext timeSeriesIteratorWithContext = myInputIterator as TimeSeriesIteratorWithContext;
	        if (timeSeriesIteratorWithContext != null) {
	            timeSeriesIteratorWithContext.PutInContext(ETimeSeriesContextKey.ETSCKUseSettleWhereNoOHLC, true);
	        }

	        // The cache holds the functions themselves, not clones, so reads see the results
	        // produced by the traversal list.
	        myFunctionsCache = ExtractFunctions(myFieldAndFunctionPairs);
			// Must run after myFunctionsCache is filled, because the traversal starts from those
			// functions.
			myFunctionsListInTraversalOrder = BuildFunctionList();
	        myDataSource = dataSource;
	    }

	    public override object InitializeLifetimeService()
	    {
	        // Returning null here allows the remoting lease to live "forever" unless it is explicitly released.
	        return null;
	    }

		/// <summary>
		/// Output index i matches pair index i; ReadDoubleField relies on this alignment to map a
		/// field to its function.
		/// </summary>
		public static VectorFunction[] ExtractFunctions(FieldAndFunctionPair[] pairs) {
			VectorFunction[] result = new VectorFunction[pairs.Length];
			for (int i = 0; i < result.Length; ++i)
				result[i] = (VectorFunction)pairs[i].Function.GetContainedValue();	// Important not to return a clone
			return result;
		}

		public bool Increment() {
			bool result = myInputIterator.Increment();

			// Before the first full computation there is nothing to advance, so only a computed
			// iterator steps its functions forward.
			if (result && myValuesComputed)
				ComputeAllValuesIncremental();

			return result;
		}

		public bool Decrement() {
			// Moving backward invalidates incremental state, so the next read recomputes from
			// scratch.
			myValuesComputed = false;
			return myInputIterator.Decrement();
		}

		public bool IsAtHead() {
			return myInputIterator.IsAtHead();
		}

		public DateTime Time {
			get { return this.myInputIterator.Time; }
		}

		public object ReadField(TimeSeriesSuite.TimeSeriesField field) {
			return ReadDoubleField(field);
		}

		public int ReadIntField(TimeSeriesSuite.TimeSeriesField field) {
			// Study outputs are doubles only; integer reads are rejected.
			Param.Check(false);
			return Int32.MinValue;
		}

		public long ReadLongField(TimeSeriesSuite.TimeSeriesField field) {
			Param.Check(false);
			return Int64.MinValue;
		}

		public double ReadDoubleField(TimeSeriesSuite.TimeSeriesField field) {
			if (!myValuesComputed)
				ComputeAllValues();

			// Linear search by field; an unknown field yields NaN instead of an error.
			for (int i = 0; i < this.myFieldAndFunctionPairs.Length; ++i) {
				if (this.myFieldAndFunctionPairs[i].Field == field)
					return myFunctionsCache[i][0];
			}
			return double.NaN;
		}

		// BuildFunctionList - Build list of functions in bottom up traversal order
		// BuildFunctionList is now destructive AND returns the functions
		// in a bottom up order.  This allows us both to avoid allocating a hash table
		// and make our final pass one in the desired calculation order.
		private VectorFunction[] BuildFunctionList() {
			// Order is parent before inputs, as BuildFunctionList adds a function before recursing
			// into its inputs.
			System.Collections.ArrayList result = new System.Collections.ArrayList();

			// Mark all the functions encountered and put them on the result ArrayList
			// in bottom up order
			for (int i = 0; i < myFunctionsCache.Length; ++i)
				BuildFunctionList(myFunctionsCache[i], result);

			// Reset the marks on all the functions
			for (int i = 0; i < myFunctionsCache.Length; ++i)
				ResetMark(myFunctionsCache[i]);

			return (VectorFunction[])result.ToArray(typeof(VectorFunction));
		}

		private int GetMaxHistory() {
			int result = 0;
			for (int i = 0; i < myFunctionsListInTraversalOrder.Length; ++i) {
				VectorFunction function = myFunctionsListInTraversalOrder[i];
				// Bars needed before the cursor: e.g. ExternalHistory 20 plus Settle 5 gives 25
				// bars of warm-up.
				int totalHistory = function.ExternalHistory + function.Settle;
				if (totalHistory > result)
					result = totalHistory;
			}

			return result;
		}

		// ScrollData - Scroll all the buffers
		private void ScrollData() {
			for (int i = 0; i < myFunctionsListInTraversalOrder.Length; ++i)
				myFunctionsListInTraversalOrder[i].ScrollData();
		}

		// SetInitial - Set the initial flag if appropriate
		private void SetInitial(bool initial, ref bool prevInitial) {
			// Calls SetInitial only when the flag changes or is set, so the false value is pushed
			// once and not on every bar.
			if (initial || prevInitial) {
				for (int i = 0; i < myFunctionsListInTraversalOrder.Length; ++i)
					myFunctionsListInTraversalOrder[i].SetInitial(initial);

				prevInitial = initial;
			}
		}

		// ForceCalculation - Force all functions to do their computations
		private void ForceCalculation() {
			for (int i = 0; i < myFunctionsListInTraversalOrder.Length; ++i)
				myFunctionsListInTraversalOrder[i].EnsureCalculated();
		}

		// InitData - Initialize and allocate data for all code
		private void InitData() {
			for (int i = 0; i < myFunctionsListInTraversalOrder.Length; ++i)
				myFunctionsListInTraversalOrder[i].InitData();
		}

		// BuildFunctionList - Collect a bottom up list of the unmarked functions
		// BuildFunctionList is destructive.  It marks the visited
		// functions and returns the entire list of functions visited in a bottom
		// up list.
		private void BuildFunctionList(VectorFunction f, System.Collections.ArrayList result) {
			// The mark stops a function shared by several outputs, or reached twice through
			// inputs, from being listed or visited twice.
			if (!f.Marked) {
				f.Marked = true;
				result.Add(f);
				VectorFunction[] input = f.InputFunctions;
				for (int i = 0; i < input.Length; ++i)
					BuildFunctionList(input[i], result);
			}
		}

		private void ResetMark(VectorFunction function) {
			// Recurses only through marked functions, so each reachable function is unmarked once.
			if (function.Marked) {
				function.Marked = false;
				VectorFunction[] input = function.InputFunctions;
				for (int i = 0; i < input.Length; ++i)
					ResetMark(input[i]);
			}
		}

		// ComputeAllValues - Compute all values
		private void ComputeAllValues() {
			// Allocate buffers before any scrolling so every function starts from empty history.
			int maxHistory = GetMaxHistory();
			InitData();

			// Move iterator back the maximum number of times - This is a trick to prevent
			// stack overflow of recursion for large history requirements
			int decrementCount = 0;
			// Stops early at the head; e.g. maxHistory 25 with only 10 earlier bars gives
			// decrementCount 10.
			while (!myInputIterator.IsAtHead() && decrementCount < maxHistory) {
				++decrementCount;
				myInputIterator.Decrement();
			}

			bool prevInitial = true;
			SetInitial(true, ref prevInitial);
			
			// Do first part of calculation using iterator which could reach the beginning of core
			for (int i = decrementCount; i < maxHistory; ++i) {
				ScrollData();
				ForceCalculation();
				SetInitial(false, ref prevInitial);
			}

			// Do remainder of perhaps larger calc that cannot do actual data reads
			for (int i = 0; i < decrementCount; ++i) {
				ScrollData();
				ForceCalculation();
				SetInitial(false, ref prevInitial);
				myInputIterator.Increment();
			}

			// Do the calculations about the time of the cursor
			ScrollData();
			ForceCalculation();

			myValuesComputed = true;
		}

		private void ComputeAllValuesIncremental() {
			ScrollData();
			ForceCalculation();
		}

		#region private utility functions

		private static bool ContainsIdentity(VectorFunction[] array, int count, object identity) {
			bool found = false;
			for (int i = 0; i < count; ++i) {
				if ((object)array[i] == identity) {
					found = true;
					break;
				}
			}
			return found;
		}
		#endregion

        #region TimeSeriesIterator Members

		public TimeSeriesSuite.TimeSeriesIterator MakeCopy() {
            return new StudyIterator(myInputIterator.MakeCopy(), myDataSource);
		}

        #endregion

        // For use by StudyTimeseries.CachingTimeSeriesIterator
		public StudyIterator(TimeSeriesSuite.TimeSeriesIterator inputIterator, FieldAndFunctionPair[] pairs,
                             bool valuesComputed) {
			myInputIterator = inputIterator;
			myFieldAndFunctionPairs = pairs;
			myValuesComputed = valuesComputed;
			myFunctionsCache = ExtractFunctions(myFieldAndFunctionPairs);
			myFunctionsListInTraversalOrder = BuildFunctionList();
		}

        public void ReplaceInputIterator(TimeSeriesSuite.TimeSeriesIterator newIterator) {
            // Functions bound to the input iterator must move to the new iterator before the field
            // is swapped.
            foreach (VectorFunction func in myFunctionsListInTraversalOrder) {
                FieldBoundIteratorValueFunction trifle = func as FieldBoundIteratorValueFunction;
                if (trifle != null) {
                    trifle.ReplaceInputIterator(newIterator);
                }
            }

            myInputIterator = newIterator;
        }
	}
}
