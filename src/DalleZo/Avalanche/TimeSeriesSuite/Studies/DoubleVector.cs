/*
 * Growable double list: Add doubles the backing array when full (100, 200, 400 and so on), and
 * Truncate only lowers the logical size.
 */
using System;
using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	internal class DoubleVector {
		private const int INITIAL_CAPACITY = 100;
		private double[] myData = new double[INITIAL_CAPACITY];
		private int mySize;

		public void Add(double d) {
			if (mySize == myData.Length) {
				double[] newData = new double[myData.Length * 2];
				Array.Copy(myData, newData, mySize);
				myData = newData;
			}
			myData[mySize++] = d;
		}

		public int Size {
			get { return this.mySize; }
		}

		public void Truncate(int newSize) {
			Param.Check(newSize <= mySize);
			this.mySize = newSize;
		}

		public double this[int index] {
			get {
				// Slots at or past Size, including ones left behind by Truncate, fail this check.
				Param.Check(0 <= index && index < mySize);
				return myData[index];
			}
		}
	}
}
