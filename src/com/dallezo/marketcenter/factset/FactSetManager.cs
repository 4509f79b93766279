/*
 * Turns the description of one FactSet item into a tree of fields and gathers them into a flat
 * result. parseFields picks the data set prefix, creates the origin field, and lets the origin
 * build one derivative field for each report type enabled in the type mask. Each derivative in
 * turn builds its period fields. The result lists every period field next to its date field in the
 * same order. ParseName and ParseYearName define the naming scheme that getFieldFor uses to find a
 * field again by name.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;


namespace com.dallezo.marketcenter.factset
{

	//~--- classes ----------------------------------------------------------------

	public class FactSetManager
	{
		/// <summary>
		/// Flat collection of the fields made by one or more parse calls. Add merges another result
		/// into this one by appending its lists.
		/// </summary>
		public class FieldParseResult
		{
			private List<ActiveField> myOriginFields;
			private List<ActiveField> myFields;
			private List<ActiveField> myDateFields;

			public FieldParseResult()
			{
				myOriginFields = new List<ActiveField>();
				myFields = new List<ActiveField>();
				myDateFields = new List<ActiveField>();
			}

			public void AddOriginField(ActiveField field)
			{
				myOriginFields.Add(field);
			}

			public void AddField(FactSetField field)
			{
				myFields.Add(field);
			}

			public void AddDateField(ActiveField dateField)
			{
				myDateFields.Add(dateField);
			}

			public List<ActiveField> OriginFields
			{
				get
				{
					return myOriginFields;
				}
			}

			public List<ActiveField> Fields
			{
				get
				{
					return myFields;
				}
			}

			public List<ActiveField> DateFields
			{
				get
				{
					return myDateFields;
				}
			}

			public void Add(FieldParseResult result)
			{
				myOriginFields.AddRange(result.OriginFields);
				myFields.AddRange(result.Fields);
				myDateFields.AddRange(result.DateFields);
			}
		}

		public const string FIELD_PREFIX = "FCT_";

		/// <summary>
		/// The field types; the key is appended to the data set name, i.e.
		///
		/// MQ_FS_KEYITEMS_ -> type -> MQ_FS_KEYITEMS_RESTATED
		/// </summary>
		public static Dictionary<string, FactSetOriginField.DisplayNames> FIELD_TYPES = new Dictionary<string, FactSetOriginField.DisplayNames>(StringComparer.OrdinalIgnoreCase)
		{
			{ "ANNUAL", new FactSetOriginField.DisplayNames("AO", "Annual") },
			{ "RESTATED", new FactSetOriginField.DisplayNames("AR", "Restated Annual") },
			{ "SEMIANNUAL", new FactSetOriginField.DisplayNames("S", "Semi Annual") },
			{ "QUARTERLY", new FactSetOriginField.DisplayNames("Q", "Quarterly") }
		};

		/// <summary>
		/// dataSetIndex in parseFields selects from this list, so only 0 to 4 are valid.
		/// </summary>
		private static List<string> DATA_SET_PREFIX_PAST = new List<string>(new string[]
		{
			"MQ_FS_BALANCESHEET_", "MQ_FS_INCOMESTATEMENT_", "MQ_FS_CASHFLOW_", "MQ_FS_KEYITEMS_", "MQ_FS_RATIOS_"
		});

		private static string DATA_SET_FUTURE = "FS_ESTIMATESALL_";

		//--------------------------------------------------------------------------
		//
		//  Public Methods
		//
		//--------------------------------------------------------------------------

		public static bool IsFactSet(ActiveField field)
		{
			return field as FactSetField != null;
		}

		/// <summary>
		/// Positions 0 to 3 of the mask select report types and position 4 is the future flag, so
		/// the mask needs at least five characters. For example "10011" turns on the first and
		/// fourth enumerated types and the future data set.
		/// </summary>
		public static bool IsFuture(string typeMask)
		{
			return IsType(typeMask, 4);
		}

		public static bool IsType(string fieldTypes, int pos)
		{
			// Only the character '1' counts as set, and a position past the end of the string
			// throws.
			return fieldTypes[pos] == '1';
		}

		/// <summary>
		/// Create the origin field with its derivative FactSetFields.
		///
		/// @return the origin field, the FactSetFields and their date fields
		/// </summary>
		public static FieldParseResult parseFields(string name, string abbreviated, string display, Type clazz, int dataSetIndex, string typeMask, string request)
		{
			FieldParseResult result = new FieldParseResult();
			string dataSet = DATA_SET_PREFIX_PAST[dataSetIndex];

			/**
			 * FactSetOriginField "SALES"
			 *
			 * It has the following derivative fields (as enabled by the type mask) ...
			 *
			 * ANNUAL
			 * RESTATED
			 * SEMIANNUAL
			 * QUARTERLY
			 *
			 * Each of those have the following values ...
			 *
			 * -3
			 * -2
			 * -1
			 * CURRENT
			 * +1 (future only)
			 * +2 (future only)
			 * +3 (future only)
			 */

			FactSetOriginField originField = _createOriginField(name, abbreviated, display, clazz, typeMask, request, dataSet);

			result.AddOriginField(originField);

			// Fields and DateFields are appended as pairs, so the date field at an index always
			// belongs to the field at the same index.
			foreach (object obj in originField.Derivatives)
			{
				foreach (FactSetField field in ((FactSetDerivativeField)obj).Derivatives)
				{
					result.AddField(field);
					result.AddDateField(field.DateField);
				}
			}

			return result;
		}

		public static ActiveField getFieldFor(string name, string dataSet, int year)
		{
			// Takes the text after the last underscore, for example "RESTATED" from
			// "MQ_FS_KEYITEMS_RESTATED", and maps it to the short code "AR". A suffix that is not
			// in FIELD_TYPES makes the indexer throw.
			string fieldType = dataSet.Substring(dataSet.LastIndexOf("_") + 1);

			// The name argument has the role of the request here, which matches how
			// FactSetDerivativeField.CreateFields builds the names. So "SALES" with year -1 finds
			// "FCT_AR_SALES_P1".
			return StandardActiveFields.GetActiveFieldForName(ParseName(FIELD_TYPES[fieldType].ShortName, name, ParseYearName(year)));
		}

		public static string ParseName(string fieldType, string name, string year)
		{
			// The whole name is upper-cased, so lookups made from it do not depend on the case of
			// the parts.
			return (FIELD_PREFIX + fieldType + "_" + name + "_" + year).ToUpper();
		}

		/// <summary>
		/// Year code inside field names. -2 gives "P2", 3 gives "F3" and 0 gives "C".
		/// </summary>
		public static string ParseYearName(int year)
		{
			string yearString;

			if (year < 0)
			{
				yearString = "P" + Math.Abs(year);
			}
			else if (year > 0)
			{
				yearString = "F" + year;
			}
			else
			{
				yearString = "C";
			}

			return yearString;
		}

		//--------------------------------------------------------------------------
		//
		//  Private Methods
		//
		//--------------------------------------------------------------------------

		private static FactSetOriginField _createOriginField(string name, string abbreviated, string display, Type clazz, string typeMask, string request, string dataSet)
		{
			// The origin keeps only the prefix of the past data set, and the derivative fields
			// append the type key to it. The future data set is set only when mask position 4 is
			// on, and is empty otherwise.
			FactSetOriginField originField = new FactSetOriginField(FIELD_PREFIX + name, abbreviated, display, clazz, dataSet, IsFuture(typeMask) ? DATA_SET_FUTURE : "", request);

			originField.CreateDerivativeFields(typeMask);

			return originField;
		}
	}
}
