using System;
using CommonUtility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
	/// <summary>
	/// Take n fields from a TimeSeriesIterator, read them, and save them in a series of double vectors.
	/// If you need to read more after saving the first iterator, you can create a second iterator from the
	/// first iterator with (System.Object) iter.MakeCopy() provided the first iterator still points to the same element as when it was copied.
	/// This allows e.g. for a non-zero number of lookaheads.  We store a saved iterator to be able to rebase 
	/// iterators when a new vector is added to the series.
	/// </summary>
	internal class TimeSeriesCache
	{
		/// <summary>
		/// Initialize the TimeSeriesCache with an array of fields.
		/// </summary>
		/// <param name="fields">The array of fields to be fetched</param>
		/// <param name="initial">An iterator to be advanced as we read the series.</param>
		public TimeSeriesCache(TimeSeriesField[] fields, StudyIterator initial, DateTime iteratorSaveTime) {
			// The initial iterator must already point at an element, because the constructor reads
			// it straight away.
			Param.NotNull(fields);
			Param.Check(!initial.IsAtHead());
			// Every value vector is kept the same length as the time vector, so one position
			// indexes all of them.
			myTimeVector = new TimeVector();
			myValueVectors = new DoubleVector[fields.Length];
			for (int i = 0; i < fields.Length; i++) myValueVectors[i] = new DoubleVector();
			myFields = fields;
			myIteratorSaveTime = iteratorSaveTime;
			myTailIterator = initial;
			ReadValuesFromIterator();
		}

		/// <summary>
		/// Return the current size of the cache.
		/// </summary>
		public int Size {
			get {
				return myTimeVector.Size;
			}
		}

		/// <summary>
		/// Get the time at a position
		/// </summary>
		/// <param name="index">The position at which to read the time</param>
		/// <returns>The time of cached element with the given index.</returns>
		public DateTime GetTimeAt(int index) {
			return myTimeVector[index];
		}

		/// <summary>
		/// Find an index by binary search.
		/// </summary>
		/// <param name="t">The time to search for</param>
		/// <returns>The index of the largest cached element whose time is stricly less than t.  If
		/// all timestamps in the cache are greater than or equal t (or if the cache is empty) then -1 is returned.</returns>
		public int GetTimeIndex(DateTime t) {
			return myTimeVector.GetTimeIndex(t);
		}

		/// <summary>
		/// Truncate the cache to a new size.
		/// </summary>
		/// <param name="newSize"></param>
		public void Truncate(int newSize) {
			myTimeVector.Truncate(newSize);
			for (int i = 0; i < myValueVectors.Length; i++) {
				myValueVectors[i].Truncate(newSize);
			}
		}

		/// <summary>
		/// Attempt to advance the cache length.
		/// </summary>
		/// <returns>true if successful, false if at the head, in which case the cache could not
		/// be expanded.</returns>
		public bool Expand() {
			// On success the new element is read at once, so Size grows by one, or by zero if its
			// time was rejected.
			if (myTailIterator.Increment()) {
				ReadValuesFromIterator();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Read values into our cache from the tail iterator.
		/// </summary>
		private void ReadValuesFromIterator() {
			// An element whose time the time vector will not take is skipped entirely, time and
			// values alike, which keeps all vectors aligned.
			if (myTimeVector.IsSafeToAdd(myTailIterator.Time)) {
				myTimeVector.Add(myTailIterator.Time);
				for (int i = 0; i < myFields.Length; i++) {
					myValueVectors[i].Add(myTailIterator.ReadDoubleField(myFields[i]));
				}
				// The saved iterator is a copy taken when the tail passes the save time, so later
				// increments of the tail leave it in place.
				if (myTailIterator.Time == myIteratorSaveTime) {
					mySavedIterator = (StudyIterator) myTailIterator.MakeCopy();
				}
			}
		}

		/// <summary>
		/// Read an element of the cache by position and field.
		/// </summary>
		/// <param name="pos">The position to read from the cache.  0 is the oldest element in the cache</param>
		/// <param name="field">The field to read.</param>
		/// <returns>A double representing the value of the cache at the specified position and time.  Note
		/// that passing in a field other than one that was specified to the constructor will just return NaN.</returns>
		public double ReadDoubleField(int pos, TimeSeriesField field) {
			Param.Check(0 <= pos && pos < Size);
			int fieldIndex = TimeSeriesField.IndexOf(myFields, field);
			if (fieldIndex == -1) return double.NaN;
			return myValueVectors[fieldIndex][pos];
		}

		/// <summary>
		/// Invalidate the cache from time t on.  If t lies after the last cached timestamp,
		/// nothing is done.  If a saved iterator exists and t lies after its time, the cache
		/// is truncated just after the saved time and the tail iterator is dropped.
		/// </summary>
		/// <param name="t">The time starting from which the cache is to be invalidated.</param>
		public bool InvalidateFrom(DateTime t) {
			// Calls GetTimeAt(Size - 1), so the cache must not be empty here.
			if (t > GetTimeAt(Size - 1)) {
				return true;
			}
			// Only reached when t is at or before the last cached time. Entries up to and
			// including the save time are kept and reading resumes from the saved iterator after
			// RebaseIterators.
			if (mySavedIterator != null && t > myIteratorSaveTime) {
				myTailIterator = null;

				// GetTimeIndex returns the last index strictly before the save time, so adding one
				// keeps the saved element itself. Example: times 1,2,3,4 with save time 3 give
				// index 1, and truncating to 3 keeps 1,2,3.
				int truncationIndex = GetTimeIndex(myIteratorSaveTime);
				Truncate(truncationIndex+1);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Move the iterators held by the cache to new input iterators.
		/// </summary>
		/// <param name="source">The source of iterators.</param>
		public void RebaseIterators(RebaseIteratorsDataSource source) {
			if (mySavedIterator != null) {
				// Each iterator is re-pointed to the new input at its own time before the save
				// time is replaced below.
				TimeSeriesIterator rebasedSaveIterator = source.GetInnerIterator(myIteratorSaveTime);
				mySavedIterator.ReplaceInputIterator(rebasedSaveIterator);
			}
			if (myTailIterator != null) {
				TimeSeriesIterator rebasedTailIterator = source.GetInnerIterator(GetTimeAt(Size-1));
				myTailIterator.ReplaceInputIterator(rebasedTailIterator);
			}

			// From here on the new save time is compared with the iterators, which still sit at
			// the old positions.
			myIteratorSaveTime = source.GetIteratorSaveTime();

			if (myTailIterator != null) {
				// A save time beyond the tail has not been read yet, so the old saved iterator no
				// longer matches it and is dropped. ReadValuesFromIterator saves a new copy when
				// the tail reaches it.
				if (myIteratorSaveTime > myTailIterator.Time) {
					mySavedIterator = null;
				} else if(myIteratorSaveTime == myTailIterator.Time) {
					mySavedIterator = (StudyIterator) myTailIterator.MakeCopy();
				}
			}
			if (mySavedIterator != null 
				&& myTailIterator != null
				&& mySavedIterator.Time < myIteratorSaveTime
				&& myIteratorSaveTime < myTailIterator.Time) {
				// Case 1: both iterators exist and myIteratorSaveTime lies in between the timestamps of the iterators.
				while (mySavedIterator.Time < myIteratorSaveTime) {
					mySavedIterator.Increment(); // This is always valid.
				}
				// Naturally, now mySavedIterator.Time == myIteratorSaveTime, since this time
				// is literally included in the cache.
			}

			// After InvalidateFrom drops the tail, reading resumes from a copy of the saved
			// iterator, so the saved one stays at the save time.
			if (myTailIterator == null && mySavedIterator != null) {
				myTailIterator = (StudyIterator) mySavedIterator.MakeCopy();
			}
		}

		private readonly TimeVector myTimeVector;
		private readonly DoubleVector[] myValueVectors;
		private readonly TimeSeriesField[] myFields;
		private StudyIterator myTailIterator;
		private DateTime myIteratorSaveTime;
		private StudyIterator mySavedIterator;
	}
}
