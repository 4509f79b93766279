using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.Seasonality
{
	/// <summary>
	/// Represents a sorted list of useful unique years and their headers
	/// </summary>
	internal class CUSeasonalityYearHeadersList
	{
		private SortedSet<int> mySet = new SortedSet<int>();
		private string[] myStringArray;
		private int[] myArray;
		private int myDataSourceCount;
		private bool myIsPair;

		public CUSeasonalityYearHeadersList(bool isPair = false, int dataSourceCount = 0)
		{
			myIsPair = isPair;
			myDataSourceCount = dataSourceCount;
		}

		/// <summary>
		/// Returns unique, distinct years count
		/// </summary>
		public int YearCount
		{
			get { return mySet.Count; }
		}

		/// <summary>
		/// Returns data source count represented by this instance
		/// </summary>
		public int DataSourceCount
		{
			get { return myDataSourceCount; }
			set 
			{ 
				// Setting the same count keeps the cached arrays; any change invalidates them,
				// since the array length is years times sources.
				if (value == myDataSourceCount)
					return;
				myDataSourceCount = value;
				clearArrays();
			}
		}

		/// <summary>
		/// Increments DataSourceCount by 1
		/// </summary>
		public void IncrementDataSourceCount()
		{
			// Unlike the setter, this always invalidates the cached arrays.
			++myDataSourceCount;
			clearArrays();
		}

		/// <summary>
		/// Returns "YearCount" * "DataSourceCount"
		/// </summary>
		public int Count => YearCount * DataSourceCount;

		/// <summary>
		/// Gets and sets within-single-year date visibility
		/// </summary>
		public bool IsPair
		{
			get { return myIsPair; }
			set
			{
				if (myIsPair == value)
					return;
				myIsPair = value;
				clearArrays();
			}
		}

		/// <summary>
		/// Empties collection of years
		/// </summary>
		public void ClearYears()
		{
			mySet.Clear();
			clearArrays();
		}

		/// <summary>
		/// Adds a year
		/// </summary>
		/// <param name="year"></param>
		public bool AddYear(int year)
		{
			bool isDone = mySet.Add(year);
			if (isDone)
				clearArrays();
			return isDone;
		}

		/// <summary>
		/// Adds year of a <see cref="Date"/>
		/// </summary>
		/// <param name="d"></param>
		public bool AddYear(Date d)
		{
			return AddYear(d.Year);
		}

		public bool AddYear(DateTime t)
		{
			return AddYear(t.Year);
		}

		/// <summary>
		/// Returns the number of new distinct years. Duplicates add nothing.
		/// </summary>
		public int AddYears(IEnumerable<int> years)
		{
			int lastCount = mySet.Count;
			foreach (var year in years)
			{
				AddYear(year);
			}
			return mySet.Count - lastCount;
		}

		public int AddYears(IEnumerable<Date> dates)
		{
			return AddYears(convertEnumerable(dates));
		}

		public int AddYears(IEnumerable<DateTime> times)
		{
			return AddYears(convertEnumerable(times));
		}

		private void clearStringArray()
		{
			myStringArray = null;
		}

		/// <summary>
		/// Returns full string-array representation. Note this array might
		/// contain "duplicate" data since each year can be repeated "myDataSourceCount" times
		/// </summary>
		/// <returns></returns>
		public string[] ToStringArray()
		{
			if (myStringArray == null)
			{
				myStringArray = constructStringArray();
			}
			return myStringArray;
		}

		private string[] constructStringArray()
		{
			var arr = ToArray();
			var result = new string[arr.Length];
			for (int i = 0; i < arr.Length; i++)
			{
				result[i] = formatYear(arr[i], myIsPair);
			}
			return result;
		}


		private void clearArray()
		{
			myArray = null;
		}

		/// <summary>
		/// Returns int-array representation with "duplicate" data: the years in descending
		/// order, repeated once per data source
		/// </summary>
		/// <returns></returns>
		public int[] ToArray()
		{
			if (myArray == null)
			{
				myArray = constructArray();
			}
			return myArray;
		}

		private int[] constructArray()
		{
			// With years {2019, 2020} and 2 sources, the result is [2020, 2019, 2020, 2019].
			var result = new int[Count];

			for (int sourceIndex = 0; sourceIndex < DataSourceCount; sourceIndex++)
			{
				// Each source gets its own block of YearCount slots, filled in descending order.
				int startOffset = sourceIndex * YearCount;
				copyToReversed(result, startOffset);
			}
			return result;
		}

		/// <summary>
		/// Returns up-year entry at the specified "index"
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public int GetUpYearAt(int index)
		{
			return ToArray()[index];
		}

		public int GetDownYearAt(int index)
		{
			var upYear = GetUpYearAt(index);
			// The down year is the earlier year of a pair; no check is made that a pair is shown.
			return upYear - 1;
		}

		public int GetYearAt(int index, bool isDownYear = false)
		{
			if (isDownYear == false)
				return GetUpYearAt(index);
			else
				return GetDownYearAt(index);
		}

		/// <summary>
		/// Represents a single season-array
		/// </summary>
		/// <returns></returns>
		public string[] GetLegacySeasonHeader()
		{
			var temp = ToStringArray();
			// The first YearCount entries form the block for a single source. With no data sources
			// the array is empty and this indexing would overrun.
			var result = new string[YearCount];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = temp[i];
			}
			return result;
		}

		#region private

		private void copyTo(int[] result, int startOffset = 0)
		{
			int index = startOffset;
			foreach (int t in mySet)
			{
				result[index++] = t;
			}
		}

		private void copyToReversed(int[] result, int startOffset = 0)
		{
			// The set enumerates in ascending order, so filling from the end of the block leaves
			// it descending.
			int i = startOffset + mySet.Count - 1;
			foreach (int t in mySet)
			{
				result[i--] = t;
			}
		}

		private void copyTo(int[] result, int startOffset, bool reverse)
		{
			if (reverse)
				copyToReversed(result, startOffset);
			else
				copyTo(result, startOffset);
		}

		private void clearArrays()
		{
			myArray = null;
			myStringArray = null;
		}
		#endregion

		#region private static
		private static string formatYear(int upYear, bool isPair)
		{
			string result;
			if (isPair == false)
			{
				result = string.Format("{0}", upYear);
			}
			else
			{
				// A pair header shows the previous and current year, so 2020 becomes "2019\2020".
				result = string.Format("{0}\\{1}", upYear - 1, upYear);
			}

			return result;
		}
		#endregion
		#region private static
		private static IEnumerable<int> convertEnumerable(IEnumerable<Date> srcEnumerable)
		{
			int convert(Date d) { return d.Year; }
			return new ProxyEnumerable<int, Date>(srcEnumerable, convert);
		}

		private static IEnumerable<int> convertEnumerable(IEnumerable<DateTime> srcEnumerable)
		{
			int convert(DateTime t) { return t.Year; }
			return new ProxyEnumerable<int, DateTime>(srcEnumerable, convert);
		}
		#endregion
	}
}
