/*
 * Growable list of strictly increasing times: Add doubles the array when full and checks that each
 * new time is later than the last, so GetTimeIndex can binary-search the filled prefix.
 */
using System;
using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	internal class TimeVector {
		private const int INITIAL_CAPACITY = 100;
		private DateTime[] myData = new DateTime[INITIAL_CAPACITY];
		private int mySize;

		public void Add(DateTime d) {
			if (mySize == myData.Length) {
				
				DateTime[] newData = new DateTime[myData.Length * 2];
				Array.Copy(myData, newData, mySize);
				myData = newData;
			}
			if(mySize != 0)
				Param.Check(myData[mySize - 1] < d);
			myData[mySize++] = d;
		}

		public bool IsSafeToAdd(DateTime d) {
			return (mySize == 0 || myData[mySize-1] < d);
		}

		public int Size {
			get { return this.mySize; }
		}

		public void Truncate(int newSize) {
			Param.Check(newSize <= mySize);
			this.mySize = newSize;
		}

		public DateTime this[int index] {
			get {
				Param.Check(0 <= index && index < mySize);
				return myData[index];
			}
		}

		/// <summary>
		/// Array.BinarySearch returns the index on a match, otherwise the negative bitwise
		/// complement of the insertion point.
		/// </summary>
		public int GetTimeIndex(System.DateTime t) {
			return Array.BinarySearch(myData, 0, mySize, t);
		}
	}
}
