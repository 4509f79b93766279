/*
 * Assembles a seasonality matrix in which each row is a distinct time of day and each column pairs
 * a date header with one data source. Each cell is read from that column's source at the date and
 * time it combines. Timeline calls feed the same timestamps to both the date headers and the
 * time-of-day details. Data source calls keep the headers' source count equal to the list size, so
 * the column count stays in step. A column index splits into a header index (colIndex modulo the
 * header count) and a source index (colIndex divided by the header count). Results are computed on
 * demand, with no cached matrix.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.Seasonality
{
	/// <summary>
	/// Provides functionality for build preprocessed work strings for
	/// seasonality (intraday type) calculations. Maintains diagonal matrix.
	/// </summary>
	public class CUSeasonalityIntradayBuilder
	{
		private CUSeasonalityDateHeaders myDateHeaders = new CUSeasonalityDateHeaders(false, 0);
		private CUSeasonalityDateDetails myDateDetails = new CUSeasonalityDateDetails();
		private List<ICoreMapViewT<DateTime>> myDataSources = new List<ICoreMapViewT<DateTime>>();

		#region property
		/// <summary>
		/// Represents topmost time of day
		/// </summary>
		public CUTimeOfDay TopTimeOfDay
		{
			get => myDateDetails.TopTimeOfDay;
			// Changing the top time also puts the headers into paired mode whenever the top is not
			// the beginning of the day, because GetTimeAt then chooses between two dates for each
			// column.
			set { myDateDetails.TopTimeOfDay = value; myDateHeaders.IsPair = !value.IsBegin; }
		}
		#endregion

		#region accumulating
		/// <summary>
		/// Clears the accumulated timeline not affecting the <see cref="TopTimeOfDay"/>.
		/// </summary>
		public void ClearTimeline()
		{
			myDateHeaders.Clear();
			myDateDetails.Clear();
		}

		public void MergeTime(DateTime t)
		{
			myDateHeaders.Add(t);
			myDateDetails.Add(t);
		}

		public void MergeTimeline(IEnumerable<DateTime> timeline)
		{
			// The timeline is enumerated once for each collection, so it must be a sequence that
			// can be iterated twice.
			myDateHeaders.AddList(timeline);
			myDateDetails.AddList(timeline);
		}

		public void SetTimeline(IEnumerable<DateTime> timeline)
		{
			ClearTimeline();
			MergeTimeline(timeline);
		}

		public void ClearDataSources()
		{
			myDataSources.Clear();
			// The header source count is reset together with the list, so NCols and
			// GetDataSourceAt stay consistent.
			myDateHeaders.DataSourceCount = 0;
		}

		public void AddDataSource(ICoreMapViewT<DateTime> src)
		{
			myDataSources.Add(src);
			// Keeps the headers' source count equal to myDataSources.Count, which the column index
			// arithmetic relies on.
			myDateHeaders.IncrementDataSourceCount();
		}

		public void AddDataSources(IEnumerable<ICoreMapViewT<DateTime>> srcList)
		{
			foreach (var src in srcList)
			{
				AddDataSource(src);
			}
		}

		public void AddDataSources(DateTime[] keys,
			IList<IList<object>> values)
		{
			// Key order is judged from the first two keys only: it is descending when keys[0] is
			// later than keys[1], and zero or one key counts as ascending.
			bool isReversed = keys.Length > 1 && keys[0] > keys[1];
			var resultList = CoreMapView.ConstructAll(keys, values, isReversed);
			AddDataSources(resultList);
		}
		#endregion

		public int NDataSources => myDataSources.Count;
		public int NRows => myDateDetails.Count;
		public int NCols => myDateHeaders.RepeatedCount;
		public string[] RowHeaders => myDateDetails.ToStringArray();
		public string[] ColHeaders => myDateHeaders.ToRepeatedStringArray();

		#region Constructing result
		public DateTime GetTimeAt(int rowIndex, int colIndex)
		{
			var timeOfDay = myDateDetails.GetAt(rowIndex);
			// Rows whose time is later than the top time are flagged, so the header supplies the
			// alternate date for that column.
			bool isDownDate = timeOfDay > TopTimeOfDay;
			// Example: with a header count of 3, column 4 uses header 1 here and data source 1 in
			// GetDataSourceAt; the header count must be nonzero.
			var k = myDateHeaders.GetDateAt(colIndex % myDateHeaders.Count, isDownDate);

			return timeOfDay.ToDateTime(k);
		}

		public ICoreMapViewT<DateTime> GetDataSourceAt(int colIndex)
		{
			int index = colIndex / myDateHeaders.Count;
			return myDataSources[index];
		}

		public object GetValueAt(int rowIndex, int colIndex)
		{
			var t = GetTimeAt(rowIndex, colIndex);
			var src = GetDataSourceAt(colIndex);
			return CoreMapView.GetObjValue(src, t);
		}

		public object[,] GetValueMatrix()
		{
			var result = new object[NRows, NCols];
			for (int ir = 0; ir < NRows; ir++)
			{
				for (int ic = 0; ic < NCols; ic++)
				{
					var v = GetValueAt(ir, ic);
					result[ir, ic] = v;
				}
			}
			return result;
		}

		public IList<IList<object>> GetValueListOfLists()
		{
			var result = new List<IList<object>>();
			for (int ir = 0; ir < NRows; ir++)
			{
				var row = new List<object>(NCols);
				for (int ic = 0; ic < NCols; ic++)
				{
					var v = GetValueAt(ir, ic);
					row.Add(v);
				}
				result.Add(row);
			}
			return result;
		}

		public IList<IList<object>> GetValueListOfListsFor(DateTime[] timeline)
		{
			var result = new List<IList<object>>();
			for (int ir = 0; ir < timeline.Length; ir++)
			{
				var row = new List<object>(NDataSources);
				for (int ic = 0; ic < NDataSources; ic++)
				{
					// Values are read directly at the given timestamps, bypassing the row and
					// column headers; columns follow the order in which data sources were added.
					var v = CoreMapView.GetObjValue(myDataSources[ic], timeline[ir]);
					row.Add(v);
				}
				result.Add(row);
			}
			return result;
		}

		public DateTime[] GetLegacyTimeline()
		{
			int n = myDateDetails.Count;
			var result = new DateTime[n];
			for (int i = 0; i < n; i++)
			{
				// Column 0 takes the first date header, so each row's time is resolved against
				// that header's date.
				result[i] = GetTimeAt(i, 0);
			}
			return result;
		}

		public string[] GetLegacySeasons()
		{
			return myDateHeaders.ToLegacySingleSeasonStringArray();
		}
		#endregion
	}
}
