/*
 * Collects parallel symbol and field name lists, plus a source timeline with snapshot values.
 * Build then uses IsIntraday to choose an intraday or daily seasonality builder, and stores that
 * builder's legacy timeline, season labels and two value tables. Name lookups by column and
 * GetDateTimeAt depend on the season count and builder that Build stores, so they only work after
 * Build. Columns run name by name, and each name spans one column per season.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.Seasonality
{
	public class CUSeasonalityBuilder
	{
		// Names of source symbols
		private List<string> myOriginalSymbolNames = new List<string>();
		/// <summary>
		/// AddName keeps this list the same length as the symbol list. Entry k is the field for
		/// symbol k, or null when that entry is a formula.
		/// </summary>
		private List<string> myOriginalFieldNames = new List<string>();

		public DateTime[] OriginalTimeline { get; set; }

		public IList<IList<object>> OriginalSnapshotData { get; set; }

	    object myBuilder;
	    DateTime[] mySeasonalityTimeline;
	    string[] mySeasons;
	    IList<IList<object>> mySeasonalityData;
	    IList<IList<object>> mySeasonalityData2;

		public bool IsIntraday { get; set; }
		public DateTime TopTime { get; set; }

		public List<string> OriginalSymbolNames
		{
			get { return myOriginalSymbolNames; }
		}

		public List<string> OriginalFieldNames
		{
			get { return myOriginalFieldNames; }
		}

		/// <summary>
		/// Formulas are stored in the symbol list with a null field, so this returns the same list
		/// as OriginalSymbolNames.
		/// </summary>
		public List<string> OriginalFormulaNames
		{
			get { return myOriginalSymbolNames; }
		}

		public void ClearNames()
		{
			myOriginalSymbolNames.Clear();
			myOriginalFieldNames.Clear();
		}

		public void AddName(string symbol, string field)
		{
			myOriginalSymbolNames.Add(symbol);
			myOriginalFieldNames.Add(field);
		}

		public void AddNames(string symbol, string[] fields)
		{
			foreach(var f in fields)
				AddName(symbol, f);
		}

		/// <summary>
		/// symbolFields is matched to symbols by index, and each symbol is repeated once per field.
		/// For symbols A and B with fields [x, y] and [z], the lists become A, A, B and x, y, z.
		/// </summary>
		public void AddNames(string[] symbols, string[][] symbolFields)
		{
			for(int k = 0; k < symbols.Length; ++k)
			{
				var s = symbols[k]; var fa = symbolFields[k];
				AddNames(s, fa);
			}
		}

		public void AddFormulaName(string formula)
		{
			AddName(formula, null);
		}

		public void AddFormulaNames(string[] formulas)
		{
			foreach(var f in formulas)
				AddFormulaName(f);
		}

		public string GetSymbolNameAt(int colIndex)
		{
			// Each name covers Seasons.Length consecutive columns. With 3 seasons, column 7 gives
			// 7 / 3 = 2, which is the third name.
			return myOriginalSymbolNames[colIndex / mySeasons.Length];
		}

		public string GetFieldNameAt(int colIndex)
		{
			return myOriginalFieldNames[colIndex / mySeasons.Length];
		}

		public string GetFormulaNameAt(int colIndex)
		{
			return GetSymbolNameAt(colIndex);
		}

		public DateTime GetDateTimeAt(int rowIndex, int colIndex)
		{
			// Dispatches on the builder type that Build stored. Before Build, or for any other
			// type, the result is MinValue.
			var daily = myBuilder as CUSeasonalityDailyBuilder;
			if (daily != null) { var d = daily.GetDateAt(rowIndex, colIndex); return d.ToDateTime(); }

			var intraday = myBuilder as CUSeasonalityIntradayBuilder;
			if (intraday != null) return intraday.GetTimeAt(rowIndex, colIndex);

			return DateTime.MinValue;
		}

		public bool Build()
		{
			if (IsIntraday)
			{
				var IntradayBuilder = new CUSeasonalityIntradayBuilder();
				IntradayBuilder.TopTimeOfDay = (CUTimeOfDay)TopTime;
				IntradayBuilder.SetTimeline(OriginalTimeline);
				IntradayBuilder.AddDataSources(OriginalTimeline, OriginalSnapshotData);

                // With no sources, a null placeholder is added, so the legacy timeline and seasons
                // are read with one source. The placeholder is removed again before the value
                // lists are taken.
                bool createDefSource = IntradayBuilder.NDataSources == 0;
				if (createDefSource)
					IntradayBuilder.AddDataSource(null);

				mySeasonalityTimeline = IntradayBuilder.GetLegacyTimeline();
				mySeasons = IntradayBuilder.GetLegacySeasons();
				if (createDefSource)
					IntradayBuilder.ClearDataSources();

				mySeasonalityData = IntradayBuilder.GetValueListOfLists();
				mySeasonalityData2 = IntradayBuilder.GetValueListOfListsFor(OriginalTimeline);

				myBuilder = IntradayBuilder;
				return true;
			}

			// daily seasonality
			var dailyBuilder = new CUSeasonalityDailyBuilder();
			dailyBuilder.TopDayOfYear = (CUDayOfYear)TopTime;
			dailyBuilder.SetTimeline(OriginalTimeline);
			dailyBuilder.AddDataSources(OriginalTimeline, OriginalSnapshotData);

			bool createDefaultSource = dailyBuilder.NDataSources == 0;
			if (createDefaultSource)
				dailyBuilder.AddDataSource(null);

			mySeasonalityTimeline = dailyBuilder.GetLegacyTimeline();
			mySeasons = dailyBuilder.GetLegacySeasons();
			if (createDefaultSource)
				dailyBuilder.ClearDataSources();

			mySeasonalityData = dailyBuilder.GetValueListOfLists();
			mySeasonalityData2 = dailyBuilder.GetValueListOfListsFor(OriginalTimeline);

			myBuilder = dailyBuilder;
			return true;
		}

		public DateTime[] SeasonalityTimeline { get { return mySeasonalityTimeline; } }
		public string[] Seasons { get { return mySeasons; } }
		public IList<IList<object>> SeasonalityData { get { return mySeasonalityData; } }
		public IList<IList<object>> SeasonalityData2 { get { return mySeasonalityData2; } }
	}
}
