/*
 * Builds one matrix view from segment views placed at row and column offsets. Each Add records a
 * segment and its offsets in three parallel lists and grows the overall size to cover the
 * segment's far edge. AddRight and AddDown place the next segment just past the current width or
 * height. Reads search the segments from newest to oldest, and cells that no segment covers read
 * as the missing value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core {
	
	internal class CoreMatrixView_Composite<T> : CoreMatrixViewBase<T> {
		#region Private
		private List<ICoreMatrixViewT<T>>	mySegmentList = new List<ICoreMatrixViewT<T>>();
		private List<int>					myRowOffsetList = new List<int>();
		private List<int>					myColOffsetList = new List<int>();
		private int							myNRows;
		private int							myNCols;
		private readonly T					myMissingValue;
		#endregion // Private
		#region Construction
		public static ICoreMatrixViewT<T>	JoinHorizontal(IEnumerable<ICoreMatrixViewT<T>> segments)
		{
			CoreMatrixView_Composite<T> result = new CoreMatrixView_Composite<T>();
			foreach(var seg in segments) {
				result.AddRight(seg);
			}
			return result;
		}
		public static ICoreMatrixViewT<T>	JoinVertical(IEnumerable<ICoreMatrixViewT<T>> segments)
		{
			CoreMatrixView_Composite<T> result = new CoreMatrixView_Composite<T>();
			foreach(var seg in segments) {
				result.AddDown(seg);
			}
			return result;
		}
		public CoreMatrixView_Composite(T missingValue = default(T)) {
			myMissingValue = missingValue;
		}
		public void						Clear()
		{
			mySegmentList.Clear();
			myRowOffsetList.Clear();
			myColOffsetList.Clear();
			myNRows = 0;
			myNCols = 0;
		}
		public void						Add(ICoreMatrixViewT<T> segment, int rowOffset, int colOffset)
		{
			// Empty segments are dropped, so they never extend the size or take part in lookups.
			if(CoreMatrixView.IsEmpty(segment)) { 
				return; //==>
			}
			mySegmentList.Add(segment);
			myRowOffsetList.Add(rowOffset);
			myColOffsetList.Add(colOffset);
			int nRows			= rowOffset + segment.NRows;
			int nCols			= colOffset + segment.NCols;
			// Size only grows. For example, a 2×3 segment at (0,0) followed by a 4×2 segment at
			// (0,3) gives 4×5, and cell (3,1) lies in neither segment, so it reads as the missing
			// value.
			myNRows				= Math.Max(myNRows, nRows);
			myNCols				= Math.Max(myNCols, nCols);
		}
		public void						AddRight(ICoreMatrixViewT<T> segment)
		{
			Add(segment, 0, myNCols);
		}
		public void						AddRight(IEnumerable<ICoreMatrixViewT<T>> segments)
		{
			foreach(ICoreMatrixViewT<T> s in segments) {
				AddRight(s);
			}
		}
		public void						AddDown(ICoreMatrixViewT<T> segment)
		{
			Add(segment, myNRows, 0);
		}
		public void						AddDown(IEnumerable<ICoreMatrixViewT<T>> segments)
		{
			foreach(ICoreMatrixViewT<T> s in segments) {
				AddDown(s);
			}
		}
		#endregion // Construction
		#region ICoreMatrixView Members
		protected override int			getNRows() { return myNRows; }
		protected override int			getNCols() { return myNCols; }
		protected override T			getValue(int rowIndex, int colIndex)
		{
			if(!Contains(rowIndex, colIndex)) {
				return myMissingValue;
			}
			for(int i = mySegmentList.Count - 1; i >= 0; i--) {		// The last segment has priority
				int r		= myRowOffsetList[i];
				int c		= myColOffsetList[i];
				int relRow	= rowIndex - r;
				int relCol	= colIndex - c;
				ICoreMatrixViewT<T> segment	= mySegmentList[i];
				// Offsets are subtracted first, so each segment is asked about its own zero-based
				// cell.
				if(segment.Contains(relRow, relCol)) {
					return segment.GetCell(relRow, relCol);
				}
			}
			return myMissingValue;
		}
		#endregion // ICoreMatrixView Members
	} // CoreMatrixView_Composite

} // namespace CU.Core
