/*
 * Catalogues the spreadsheet functions this add-in exposes and turns their arguments into
 * real-time-data (RTD) requests. Each nested class holds one function's constants, which are its
 * formula name, a description and often an RtdID topic tag. Its GetXLFunction and GetStrFunction
 * build that function as an XLFunction object or as formula text through BuildStrFunction. Its
 * Invoke methods convert raw cell values to strings with XllUtil, put the RtdID first in a topic
 * array and pass the array to the caller's DRtdCallback, mostly through SplitRtdCallback.
 * Definition-style Invoke methods only return a title found by GetTitle. Almost all state is
 * constant; LegacyRtdServerID and QuoteBoard.FNDef.RtdID are the two static fields that can be
 * reassigned.
 */
using CU.Seasonality;
using CU.ShMem;
using DORLABEX.IPA;
using DORLABEX.IPA.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Common
{
	/// <summary>
	/// Static container for the function catalogue. It has no instance state, so every member can
	/// be called from any thread without setup and in any order.
	/// </summary>
	public static class XLUdfInfo
	{
		#region Constants for general purposes and legacy stuff.
		private const bool use_ice_names = true;
		/// <summary>
		/// Program ID that most Invoke methods pass as the first callback argument; the time-series
		/// lookups by date or index use LegacyRtdServerID instead.
		/// </summary>
		public const string RtdServerID = "IXL";
		/// <summary>
		/// Central path for most Invoke methods: the topics go through RtdParamsCodec.Split before
		/// the callback sees them, and the callback's result is returned unchanged. cb must not be
		/// null, and every caller here passes an empty server string.
		/// </summary>
		public static object SplitRtdCallback(XLUdfInfo.DRtdCallback cb, string progID, string server, params string[] topics) {
			return cb(progID, server, RtdParamsCodec.Split(topics));
		}
		/// <summary>
		/// Finds a user-supplied title among the raw formula arguments, falling back to
		/// defaultTitle. Only string arguments are checked and the first match wins, so for ("x",
		/// "Title=Gold", "Title=Oil") the result is "Gold". args must not be null, since the
		/// foreach dereferences it.
		/// </summary>
		public static string GetTitle(string defaultTitle, object[] args) {
			string title = defaultTitle;
			foreach (object arg in args) {
				if ((arg is string) && ((string)arg).StartsWith("Title=")) {
					// Replace removes every occurrence of "Title=", not just the prefix, so
					// "Title=A Title=B" yields "A B".
					title = ((string)arg).Replace("Title=", "");
					break;
				} // if
			} // foreach
			return title;
		} // GetTitle()
		/// <summary>
		/// Reads an "IsSnapshot" flag from the string arguments, with the name matched
		/// case-insensitively. A null args array, or no matching argument, yields defaultValue. The
		/// first matching part decides the result, so an explicit "IsSnapshot=False" overrides a
		/// defaultValue of true.
		/// </summary>
		public static bool IsSnapshot(object[] args, bool defaultValue = false) {
			if (args != null)
				foreach (string part in args.OfType<string>().Where(it => !string.IsNullOrWhiteSpace(it)).Select(it => it.Trim()))
					if (part.StartsWith("IsSnapshot", StringComparison.OrdinalIgnoreCase))
						return part.Substring("IsSnapshot".Length).TrimStart(new char[] { '=', ' ', '\t' }).TrimEnd().Equals("True", StringComparison.OrdinalIgnoreCase);
			return defaultValue;
		}
		// This function builds the string call of a function with a list of argument
		public static string BuildStrFunction(string fnName, IEnumerable<string> strParams) {
			// Arguments are appended verbatim, with no quoting or escaping. For
			// BuildStrFunction("ICEQuote", "A1", "\"Last\"") the result is ICEQuote(A1,"Last"),
			// and an empty sequence gives "ICEQuote()".
			StringBuilder strFunction = new StringBuilder(fnName);
			strFunction.Append("(");
			// The flag puts a comma only between arguments, never before the first or after the
			// last.
			bool isfirst = true;
			foreach (string strParam in strParams) {
				if (!isfirst) {
					strFunction.Append(",");
				}
				isfirst = false;
				// A null parameter is written as nothing, so ("F", "a", null, "c") becomes
				// "F(a,,c)" and the argument keeps its position.
				string argument = string.IsNullOrEmpty(strParam) ? string.Empty : strParam;
				strFunction.Append(argument);
			}
			strFunction.Append(")");
			return strFunction.ToString();
		} // BuildStrFunction()
		public static string BuildStrFunction(string fnName, params string[] strParams) {
			// The cast is needed because, without it, the string[] argument would bind to this
			// same params overload and the method would call itself endlessly.
			return BuildStrFunction(fnName, (IEnumerable<string>)strParams);
		} // BuildStrFunction()
		#endregion

		/// <summary>
		/// Program ID used by TimeSeries.FNCellByDateTime and FNCellByIndex. It is a mutable static
		/// field, so reassigning it changes where those lookups go for the whole process.
		/// </summary>
		public static string LegacyRtdServerID = "ICE.XL";

		/// <summary>
		/// Converters from raw cell values (int, double, string, DateTime, 2-D arrays) to the
		/// strings placed in RTD topic arrays, plus undefined-value checks and descriptors for the
		/// helper functions. Each converter returns an empty string, or -1 for intDateType, instead
		/// of throwing when the type is unsupported or parsing fails, except where a null reaches a
		/// ToString call.
		/// </summary>
		public static class XllUtil {
			#region Private methods to deal with data types
			/// <summary>
			/// Turns a date-type argument into an int. A double is truncated toward zero, so 2.9
			/// becomes 2, and a string must parse as an integer. Anything else, including null,
			/// gives -1, which callers treat as "no date type given". A real argument of -1
			/// therefore cannot be told apart from a missing one.
			/// </summary>
			internal static int intDateType(object objDateType) {
				// If it is an integer
				if (objDateType is int) {
					return (int)objDateType;
				}
				// If it is a double
				else if (objDateType is double) {
					return (int)(double)objDateType;
				}
				// If it is a string
				else if (objDateType is string) {
					int dateType;
					if (int.TryParse((string)objDateType, out dateType))
						return dateType;
				}
				return -1; // Base Return
			}
			/// <summary>
			/// String form of a date-type argument for topic arrays. Unlike intDateType, a double
			/// is not truncated: 2.5 gives "2.5". A string is normalized through int.TryParse, so "
			/// 07" gives "7". Null or unparsable input gives an empty string.
			/// </summary>
			internal static string strDateType(object objDateType) {
				// If it is an integer
				if (objDateType is int) {
					return ((int)objDateType).ToString();
				}
				// If it is a double
				else if (objDateType is double) {
					return ((double)objDateType).ToString();
				}
				// If it is a string
				else if (objDateType is string) {
					int dateType;
					if (int.TryParse((string)objDateType, out dateType))
						return dateType.ToString();
				}
				return string.Empty; // Base Return
			}
			/// <summary>
			/// Formats a bar time for a topic using the current culture's default DateTime format.
			/// A double is read as a spreadsheet serial date (OLE Automation date), so 0.5 is noon
			/// on the serial base day. A double outside the valid OLE Automation range makes
			/// FromOADate throw.
			/// </summary>
			internal static string strDateTime(object objDateTime) {
				// If it is a dateTime
				if (objDateTime is DateTime) {
					return ((DateTime)objDateTime).ToString();
				}
				// If it is a double (for empty)
				else if (objDateTime is double) {
					return DateTime.FromOADate((double)objDateTime).ToString();
				}
				// If it is a string
				else if (objDateTime is string) {
					DateTime dateTime;
					// Strings are not parsed with DateTime.TryParse here. They go through the
					// seasonality builders, and text neither builder accepts gives an empty
					// string.
					if (!tryParseSeasonalityTime((string)objDateTime, out dateTime))
						return string.Empty;
					return dateTime.ToString();
				}
				return string.Empty; // Base Return
			}
			
			/// <summary>
			/// Same as the one-argument overload, but it applies the given format and parses
			/// strings with DateTime.TryParse, not the seasonality builders. With "yyyyMMdd", a
			/// DateTime comes out as eight digits, year first. objDateTime must not be null,
			/// because the final fallback calls ToString on it.
			/// </summary>
			internal static string strDateTime(object objDateTime, string format) {
				// If it's already a dateTime
				if (objDateTime is DateTime) {
					return ((DateTime)objDateTime).ToString(format);
				}
				// If it is a double (for empty)
				else if (objDateTime is double) {
					return DateTime.FromOADate((double)objDateTime).ToString(format);
				}


				DateTime result;
				// Try to parse it to DateTime
				if (DateTime.TryParse(objDateTime.ToString(), out result))
					return result.ToString(format);

				return string.Empty; // Base Return
			}

			/// <summary>
			/// String form of an index, row or count. An int passes through, a double is truncated,
			/// so 3.7 gives "3", and a string must parse as an integer. Anything else gives an
			/// empty string, which leaves that topic slot blank.
			/// </summary>
			internal static string strIndex(object objIndex) {
				// If it is an integer
				if (objIndex is int) {
					return ((int)objIndex).ToString();
				}
				// If it is a double
				else if (objIndex is double) {
					return ((int)(double)objIndex).ToString();
				}
				// If it is a string
				else if (objIndex is string) {
					int index;
					if (int.TryParse((string)objIndex, out index))
						return index.ToString();
				}
				return string.Empty; // Base Return
			}
			/// <summary>
			/// String form of a numeric argument. A double is formatted directly. Any other value
			/// is converted with ToString and then parsed, so the int 5 gives "5", the string "1e3"
			/// gives "1000", and "abc" gives an empty string. The argument must not be null,
			/// because the else branch calls ToString on it.
			/// </summary>
			internal static string strDouble(object objDouble) {
				// If it is double
				if (objDouble is double) {
					return ((double)objDouble).ToString();
				}				
				// Generic case: try to parse to double (int, string, etc)
				else {
					// Try parsing it to a double
					double result;
					if (double.TryParse(objDouble.ToString(), out result))
						return result.ToString();
				}
				return string.Empty; // Base Return
			}

			/// <summary>
			/// Flattens a cell range row by row into one '|'-separated string, or converts a single
			/// value. A null cell, or one isNull accepts, becomes an empty field but keeps its
			/// place. For example, the 2x2 range {a,b; null,d} gives "a|b||d".
			/// </summary>
			internal static string strMatrix(object objMatrix, Predicate<object> isNull = null) {
				if (objMatrix is object[,]) {
					object[,] matrix = (object[,])objMatrix;
					StringBuilder strMatrix = new StringBuilder();
					for (int row = 0; row < matrix.GetLength(0); row++) {
						for (int col = 0; col < matrix.GetLength(1); col++) {
							strMatrix.Append("|").Append(matrix[row, col] == null || (isNull != null && isNull(matrix[row, col])) ? string.Empty : matrix[row, col].ToXLString());
						}
					}
					// Every field is written with a leading '|', so the first character is
					// dropped. A zero-size array leaves the builder empty and returns an empty
					// string, which avoids a negative length.
					return strMatrix.Length > 0 ? strMatrix.ToString(1, strMatrix.Length - 1) : string.Empty;
				}
				// Generic case
				else if (objMatrix != null && (isNull == null || !isNull(objMatrix))) {
					return objMatrix.ToXLString();
				}
				return string.Empty;
			}
			/// <summary>
			/// The shared empty value returned by the object overload of emptyIfUndefined. It is
			/// typed as object so callers get one boxed instance.
			/// </summary>
			public static readonly object Empty = string.Empty;
			/// <summary>
			/// Replaces a sentinel "no value" with an empty string so a cell shows blank. Any value
			/// that isUndefined rejects is returned unchanged.
			/// </summary>
			public static object emptyIfUndefined(object value) { return isUndefined(value) ? Empty : value; }
			/// <summary>
			/// Sentinel rules, checked against the runtime type: null, NaN, DateTime.MinValue,
			/// int.MinValue and long.MinValue count as undefined. Every other value of any other
			/// type, including float, decimal and strings, is treated as defined.
			/// </summary>
			public static bool isUndefined(object value) {
				if (value == null)
					return true;
				if (value is double)
					return double.IsNaN((double)value);
				if (value is DateTime)
					return ((DateTime)value == DateTime.MinValue);
				if (value is int)
					return ((int)value == int.MinValue);
				if (value is long)
					return ((long)value == long.MinValue);
				return false;
			}
			/// <summary>
			/// The typed overloads apply the same sentinels when the argument's static type is
			/// known. emptyIfUndefined(double.NaN) gives an empty string, and any other double
			/// comes back boxed.
			/// </summary>
			public static object emptyIfUndefined(double value) { return isUndefined(value) ? string.Empty : (object)value; }
			public static bool isUndefined(double value) { return double.IsNaN(value); }
			public static object emptyIfUndefined(DateTime value) { return isUndefined(value) ? string.Empty : (object)value; }
			public static bool isUndefined(DateTime value) { return (value == DateTime.MinValue); }
			public static object emptyIfUndefined(int value) { return isUndefined(value) ? string.Empty : (object)value; }
			public static bool isUndefined(int value) { return (value == int.MinValue); }
			public static object emptyIfUndefined(long value) { return isUndefined(value) ? string.Empty : (object)value; }
			public static bool isUndefined(long value) { return (value == long.MinValue); }

			#endregion

			#region Private methods to parse dates
			private static string GetSeasonalityTime(string input) {
				try {
					input = input.Replace(" ", "");
					// Get the from and to date (assuming format {MM/dd;MM/dd\[yyyy]} )
					string toDate = input.Substring(0, input.IndexOf(";"));
					string fromDate = input.Substring((1 + input.IndexOf(";")), 5);
					string fromYear = input.Substring(input.Length - 4);
					int toYear;
					int parsedFromYear;
					if (input.Contains("\\") &&
						int.TryParse(input.Substring((input.IndexOf("\\") - 4), 4), out toYear) &&
						int.TryParse(fromYear, out parsedFromYear) && toYear > parsedFromYear)
						fromYear = input.Substring((input.IndexOf("\\") - 4), 4);

					// Parse it to DateTime
					DateTime dtFrom;
					DateTime dtTo;
					if (DateTime.TryParse(fromDate + fromYear, out dtFrom) && DateTime.TryParse(toDate + fromYear, out dtTo)) {
						// Return the one year before
						if (dtFrom > dtTo) dtFrom = dtFrom.AddYears(-1);
						return dtFrom.ToString();
					}

					return string.Empty;
				} catch (Exception) {
					return string.Empty;
				}
			}
			/// <summary>
			/// Tries the year-style seasonality syntax first and then the date-style syntax, and
			/// the first success wins. When both fail, dt holds whatever the second builder left in
			/// it, so callers must check the return value before using dt.
			/// </summary>
			private static bool tryParseSeasonalityTime(string input, out DateTime dt) {
				if (CUSeasonalityYearBuilder.TryParseItem(input, out dt))
					return true;
				if (CUSeasonalityDateBuilder.TryParseItem(input, out dt))
					return true;

				return false;
			}
			#endregion

			/// <summary>
			/// Descriptor of the range-joining helper function. Name is bound to the ice_name
			/// constant, so the text formula reads like "ICEJoinRange(A1:B5)" when given the range
			/// text "A1:B5".
			/// </summary>
			public static class FNJoinRange {
				private const string ice_name = "ICEJoinRange";
				private const string ixl_name = "IXLJoinRange";
				public const string Name = ice_name;
				public const string FSXLName = "FSJoinRange";
				public const string Description = "Joins a range of cells";
				public static XLFunction GetXLFunction(XLRange range) {
					return new XLFunction(Name, range);
				}
				public static string GetStrFunction(string strRange) {
					return XLUdfInfo.BuildStrFunction(Name, strRange);
				}
			}
			/// <summary>
			/// Descriptor of the two-range variant. GetStrFunction writes the parent range first
			/// and the child range second, matching the order GetXLFunction uses.
			/// </summary>
			public static class FNJoinParentChildRange {
				public const string Name = "ICEJoinRanges";
				public const string FSXLName = "FSJoinRanges";
				public const string Description = "Joins a parent-child ranges of cells";
				public static XLFunction GetXLFunction(XLRange parentRange, XLRange childRange) {
					return new XLFunction(Name, parentRange, childRange);
				}
				public static string GetStrFunction(string strParentRange, string strChildRange) {
					return XLUdfInfo.BuildStrFunction(Name, strParentRange, strChildRange);
				}
			}
			/// <summary>
			/// Descriptor of the function that maps a field name to an ID. Besides Name it records
			/// two more function names under FSXLName and ESName.
			/// </summary>
			public static class FNFldID {
				private const string ice_name = "ICEFldID";
				private const string ixl_name = "IXLFldID";
				public const string Name = ice_name;
				public const string FSXLName = "FSFldID";
				public const string ESName = "ESFldID";
				public const string Description = "Maps a field name to its unique ID";
				public static XLFunction GetXLFunction(IXLArgument fldName) {
					return new XLFunction(Name, fldName);
				}
				public static string GetStrFunction(string fldName) {
					return XLUdfInfo.BuildStrFunction(Name, fldName);
				}
			}
			/// <summary>
			/// Descriptor of the formatting helper. GetStrFunction always emits two arguments,
			/// content then format, while GetXLFunction accepts any number.
			/// </summary>
			public static class FNFormat {
				public const string Name = "ICEFormat";
				public const string Description = "Format cell's content";
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(string content, string format) {
					return XLUdfInfo.BuildStrFunction(Name, content, format);
				}
			}

			/// <summary>
			/// This is deprecated, do not use for new formulas. Use CRSDecodeString
			/// </summary>
			public static class FNDecodeString {
				public const string Name = "ICEDecodeString";
				public const string Description = "Decodes remote string";
			}

			/// <summary>
			/// This is deprecated, do not use for new formulas. Use CRSEncodeString
			/// </summary>
			public static class FNEncodeString {
				public const string Name = "ICEEncodeString";
				public const string Description = "Encodes remote string";
			}

			/// <summary>
			/// This is deprecated, do not use for new formulas. Use CRSEncodedStringAt
			/// </summary>
			public static class FNEncodedStringAt {
				private const string ice_name = "ICEEncodedStringAt";
				private const string ixl_name = "IXLEncodedStringAt";
				public const string Name = ice_name;
				public const string Description = "Encoded string at index";
			}

			/// <summary>
			/// This is deprecated, do not use for new formulas. Use CRSEncodedStringCount
			/// </summary>
			public static class FNEncodedStringCount
			{
				private const string ice_name = "ICEEncodedStringCount";
				private const string ixl_name = "IXLEncodedStringCount";
				public const string Name = ice_name;
				public const string Description = "Number of encoded strings";
			}
		} // XLUtil module

		/// <summary>
		/// Callback signature for issuing an RTD request. The Invoke methods in this file always
		/// pass an empty server and put the topic tag (RtdID or a literal such as "*HT") as the
		/// first topic.
		/// </summary>
		public delegate object DRtdCallback(string progID, string server, params string[] topics);
		public delegate object DExcelCallback(int xlf, params object[] args);

		/// <summary>
		/// Cross-reference lookups. All three Invoke methods send the same RtdID and differ only in
		/// the field topic.
		/// </summary>
		public static class XRef {
			public const string Name = "ICEXRef";
			public const string Description = "ICE Cross Reference";
			public const string RtdID = "*XREF";
			public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, object objField) {
				// A non-string field, such as a number or an error value, becomes null through the
				// as-cast instead of throwing.
				string field = objField as string;
				return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, symbol, field);
			}
			/// <summary>
			/// Fixes the field topic to "d", so the request is [RtdID, symbol, "d"].
			/// </summary>
			public static class FNDescription
			{
				public const string Name = "ICEXDescription";
				public const string Description = "ICE Cross Reference Description";
				public const string Fld = "d";
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol) {
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, symbol, Fld);
				}
			}
			/// <summary>
			/// Fixes the field topic to "t", so the request is [RtdID, symbol, "t"].
			/// </summary>
			public static class FNSymbol
			{
				public const string Name = "ICEXSymbol";
				public const string Description = "ICE Cross Reference Symbol";
				public const string Fld = "t";
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol) {
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, symbol, Fld);
				}
			}
		}
		public static class System {
			/// <summary>
			/// Update counter. Its topics go straight to the callback without RtdParamsCodec.Split,
			/// and the fixed topics are RtdID and "Total".
			/// </summary>
			public static class FNCounter {
				public const string Name = "ICECounter";
				public const string Description = "Total RTD update count";
				public const string RtdID = "*Counter";
				private const string ID = "Total";
				public static object Invoke(XLUdfInfo.DRtdCallback cb) {
					return cb(XLUdfInfo.RtdServerID, "", RtdID, ID);
				}
			}
		}
		#region UDF Quote Table
		/// <summary>
		/// Quote table function family. The definition function only yields a title, while the cell
		/// functions issue the RTD requests.
		/// </summary>
		public static class QuoteTable {
			#region UDF Quote Table Properties
			public const string Name = "ICEQuotes";
			public const string Description = "Quote Table";
			#endregion

			#region UDF Quote Table Definition
			public static class FNDef {
				public const string Name = "ICEQuotes";
				public const string Description = "Quote Table Definition";

				/// <summary>
				/// Returns the title for the table's anchor cell: a "Title=" argument if one is
				/// present, otherwise the family description.
				/// </summary>
				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.QuoteTable.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Quote Table Cell
			public static class FNCell {
				public const string Name = "ICEQuote";
				public const string Description = "Quote Table Cell";
				public const string RtdID = "*QC";
				/// <summary>
				/// Requests one quote cell as [RtdID, symbol, field]. A null field is sent as an
				/// empty string so the topic count stays at three.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field) {
					string fld = field ?? string.Empty;
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, symbol, fld);
				}
				public static XLFunction GetXLFunction(IXLArgument symbol, IXLArgument field) {
					return new XLFunction(Name, symbol, field);
				}
				public static XLFunction GetXLFunction(IXLArgument symbol, IXLArgument field, IXLArgument nullDisplay) {
					return new XLFunction(Name, symbol, field, nullDisplay);
				}
				public static string GetStrFunction(string symbol, string field) {
					return XLUdfInfo.BuildStrFunction(Name, symbol, field);
				}
			}
			public static class FNCellSource
			{
				public const string Name = "ICEFieldSource";
				public const string Description = "Quote Table Cell Source";
				public const string RtdID = "*QC";
				/// <summary>
				/// Uses the same RtdID as FNCell but prefixes the field with "source.". For
				/// example, field "Last" is sent as "source.Last", and a null field becomes
				/// "source.".
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field) {
					string fld = "source." + (field ?? string.Empty);
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, symbol, fld);
				}
				public static XLFunction GetXLFunction(IXLArgument symbol, IXLArgument field) {
					return new XLFunction(Name, symbol, field);
				}
				public static string GetStrFunction(string symbol, string field) {
					return XLUdfInfo.BuildStrFunction(Name, symbol, field);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Prd
		public static class FixedIncome {
			#region UDF Prd Properties
			public const string Name = "ICEPRD";
			public const string Description = "Reference Data";
			#endregion

			#region UDF Prd Definition
			public static class FNDef {
				public const string Name = "ICEPRD";
				public const string Description = "Price and Reference Data Definition";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.FixedIncome.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Prd Cell
			/// <summary>
			/// Price and reference data cell. Invoke sends four topics (RtdID, the caller cell
			/// text, the identifier and the field), while the formula built by GetXLFunction and
			/// GetStrFunction carries only symbol and field.
			/// </summary>
			public static class FNCell {
				public const string Name = "ICEPRDC";
				public const string Description = "Price and Reference Data Table Cell";
				public const string RtdID = "*PC";
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string callerCellStr, string identifier, string field) {
					// A null field becomes empty so the field stays in the fourth topic position.
					string fld = field ?? string.Empty;
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, callerCellStr, identifier, fld);
				}
				public static XLFunction GetXLFunction(IXLArgument symbol, IXLArgument field) {
					return new XLFunction(Name, symbol, field);
				}
				public static string GetStrFunction(string symbol, string field) {
					return XLUdfInfo.BuildStrFunction(Name, symbol, field);
				}
			}
			#endregion

			#region UDF Prd Limits
			public static class FNLimits
			{
				public const string Name = "ICEPRDLIMITS";
				public const string Description = "Price and Reference Data Limits";
				public const string RtdID = "*PRDLIM";
				/// <summary>
				/// Sends only [RtdID, type], with null mapped to empty. The formula builders take
				/// two arguments, symbol and field.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string type) {
					string fld = type ?? string.Empty;
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, fld);
				}
				public static XLFunction GetXLFunction(IXLArgument symbol, IXLArgument field) {
					return new XLFunction(Name, symbol, field);
				}
				public static string GetStrFunction(string symbol, string field) {
					return XLUdfInfo.BuildStrFunction(Name, symbol, field);
				}
			}
			#endregion
		}
		#endregion
		#region UDF TimeSeries
		public static class TimeSeries {
			#region UDF Series Properties
			public const string Name = "ICESeries";
			public const string Description = "Time Series";
			#endregion

			#region UDF Series Definition
			public static class FNDef {
				public const string Name = "ICESeries";
				public const string Description = "Time Series Definition";

				/// <summary>
				/// Unlike the other definition classes, this one has no title-returning Invoke; it
				/// only builds formulas.
				/// </summary>
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Series Timeline Cell
			public static class FNTimelineCell {
				public const string Name = "ICETimeline";
				public const string Description = "Time Series Timeline Cell";
				public const string RtdID = "*HT";
				/// <summary>
				/// Splits the topics itself and calls the callback directly, which matches what
				/// SplitRtdCallback would do.
				/// </summary>
				private static object internalInvoke(XLUdfInfo.DRtdCallback cb, string[] args) {
					return cb(RtdServerID, "", args);
				}
				/// <summary>
				/// Timeline request with topics [RtdID, symbols, aggregation, timeRange, index]. A
				/// sixth topic with the date type is added only when objDateType is not null.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbols, string aggregation, string timeRange, int index, object objDateType) {
					string[] data;
					// A null objDateType keeps the five-topic form. A non-null value always adds a
					// sixth topic, which is empty when strDateType cannot convert the value.
					if (objDateType == null) {
						// Backward compatibility DateType not sent as parameter
						data = RtdParamsCodec.Split(RtdID, symbols, aggregation, timeRange, index.ToString());
						return internalInvoke(cb, data);
					}
					string strDateType = XLUdfInfo.XllUtil.strDateType(objDateType);
					data = RtdParamsCodec.Split(RtdID, symbols, aggregation, timeRange, index.ToString(), strDateType);
					return internalInvoke(cb, data);
				}
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Series Cell
			public static class FNCell {
				public const string Name = "ICEHistory";
				public const string Description = "Time Series Cell";
				public const string RtdID = "*H";
				private static object internalInvoke(XLUdfInfo.DRtdCallback cb, string[] args) {
					return cb(RtdServerID, "", args);
				}
				// HSFXL Overload
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field, string aggregation, object objBarTime, object objIndex, object isDataPoint, object objDateType) {
					string strBarTime = XLUdfInfo.XllUtil.strDateTime(objBarTime);
					string strIndex = XLUdfInfo.XllUtil.strIndex(objIndex);
					string strDateType = XLUdfInfo.XllUtil.strDateType(objDateType);
					// The data-point flag is passed through ToString as-is, for example "True" or
					// "1"; only null becomes empty.
					string strIsDataPoint = isDataPoint == null ? "" : isDataPoint.ToString();
					string[] data = RtdParamsCodec.Split(RtdID, symbol, field, aggregation, strBarTime, strIndex, strIsDataPoint, strDateType);
					return internalInvoke(cb, data);
				}
				// Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			public static class FNCellByDateTime {
				public const string Name = "ICEHCT";
				public const string Description = "Time Series Cell By DateTime";
				public const string RtdID = "*H";
				private static object internalInvoke(XLUdfInfo.DRtdCallback cb, string[] args) {
					// These lookups go to LegacyRtdServerID, and their topic array is passed
					// without RtdParamsCodec.Split.
					return cb(XLUdfInfo.LegacyRtdServerID, "", args);
				}
				// HSFXL Overload
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field, string aggregation, DateTime barTime, object objDateType) {
					int dateType = XLUdfInfo.XllUtil.intDateType(objDateType);
					if (dateType == -1) {
						// Backward compatibility DateType not sent as parameter
						string[] data = new string[] { RtdID, symbol, field, aggregation, barTime.ToString() };
						return internalInvoke(cb, data);
					}
					string[] newData = new string[] { RtdID, symbol, field, aggregation, barTime.ToString(), string.Empty, string.Empty, dateType.ToString() };
					return internalInvoke(cb, newData);
				}
				// Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			public static class FNCellByIndex {
				public const string Name = "ICEHCI";
				public const string Description = "Time Series Cell By Index";
				public const string RtdID = "*H";
				private static object internalInvoke(XLUdfInfo.DRtdCallback cb, string[] args) {
					return cb(XLUdfInfo.LegacyRtdServerID, "", args);
				}
				// HSFXL Overload
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field, string aggregation, int index, object objDateType) {
					int dateType = XLUdfInfo.XllUtil.intDateType(objDateType);
					if (dateType == -1) {
						// Backward compatibility DateType not sent as parameter
						string[] data = new string[] { RtdID, symbol, field, aggregation, string.Empty, index.ToString() };
						return internalInvoke(cb, data);
					}
					string[] newData = new string[] { RtdID, symbol, field, aggregation, string.Empty, index.ToString(), string.Empty, dateType.ToString() };
					return internalInvoke(cb, newData);
				}
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunctiion(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Options
		public static class Options {
			#region UDF Bk Properties
			public const string Name = "ICEOptions";
			public const string Description = "Options";
			#endregion

			#region UDF Bk Board Definition
			public static class FNDef {
				public const string Name = "ICEOptions";
				public const string Description = "Options Board";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.Options.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Options Cell
			/// <summary>
			/// Option quote cell sending [RtdID, symbol, field]. Its parameters still pass through
			/// SplitRtdCallback.
			/// </summary>
			public static class FNCell_BetaOnly {
				public const string Name = "ICEOQ";
				public const string Description = "Options Cell";
				public const string RtdID = "*Q";
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field) {
					string[] parameters = new string[] { RtdID, symbol, field };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			public static class FNSpecificCell_BetaOnly
			{
				public const string Name = "ICEOQBS"; // The XLL will use this to know is a new RTD number
				public const string Description = "Options Specific Cell";
				public const string RtdID = "*QBS";
				/// <summary>
				/// Option cell with pricing inputs, sending seven topics in the order shown. The
				/// two rates go through strDouble, so they must not be null, and unparsable text
				/// becomes empty. optionPrice and underlyingPrice are passed as given.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field, object interestRate,
					object dividendRate, string optionPrice, string underlyingPrice) {
					string interestRateStr = XLUdfInfo.XllUtil.strDouble(interestRate);
					string dividendRateStr = XLUdfInfo.XllUtil.strDouble(dividendRate);
					string[] parameters = new string[] { RtdID, symbol, field, interestRateStr, dividendRateStr, optionPrice, underlyingPrice };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			public static class FNCell
			{
				public const string Name = "ICEOptionCell";
				public const string Description = "Option Cell";
				/// <summary>
				/// Shares RtdID with FNSpecificCell_BetaOnly and builds identical topics, so both
				/// functions produce the same request for the same inputs.
				/// </summary>
				public const string RtdID = "*QBS"; // Reuses the same ID of other function
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field, object interestRate,
					object dividendRate, string optionPrice, string underlyingPrice) {
					string interestRateStr = XLUdfInfo.XllUtil.strDouble(interestRate);
					string dividendRateStr = XLUdfInfo.XllUtil.strDouble(dividendRate);
					string[] parameters = new string[] { RtdID, symbol, field, interestRateStr, dividendRateStr, optionPrice, underlyingPrice };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Opt Symbol Cell
			public static class FNSymbolCell_BetaOnly {
				public const string Name = "ICEOSY"; // The XLL will use this to know is a new RTD number
				public const string Description = "Options Symbol Cell";
				public const string RtdIDFutures = "*OBSY";
				public const string RtdIDStosks = "*OBSYE";
				/// <summary>
				/// Chooses the stock tag only when type is exactly "S", which is case-sensitive;
				/// any other value, including "s" or null, picks the futures tag.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string optionRoot, string type, string callOrPut, string strike) {
					List<string> parameters = new List<string> { type == "S" ? RtdIDStosks : RtdIDFutures, optionRoot };
					// callOrPut and strike are appended only when not blank, so a request has two
					// to four topics. If callOrPut is blank but strike is given, strike moves up
					// into the third position.
					if (!string.IsNullOrWhiteSpace(callOrPut))
						parameters.Add(callOrPut);
					if (!string.IsNullOrWhiteSpace(strike))
						parameters.Add(strike);
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters.ToArray());
				}
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			public static class FNSymbolCell {
				public const string Name = "ICEOptionSymbol";
				public const string Description = "Options Symbol Cell";
				public const string RtdIDFutures = "*OBSY";
				public const string RtdIDStocks = "*OBSYE";
				/// <summary>
				/// Same topic rules as FNSymbolCell_BetaOnly: a case-sensitive "S" picks the stock
				/// tag, and the optional topics are appended only when not blank.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string optionRoot, string type, string callOrPut, string strike) {
					List<string> parameters = new List<string> { type == "S" ? RtdIDStocks : RtdIDFutures, optionRoot };
					if (!string.IsNullOrWhiteSpace(callOrPut))
						parameters.Add(callOrPut);
					if (!string.IsNullOrWhiteSpace(strike))
						parameters.Add(strike);
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters.ToArray());
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Opt Strike Cell
			public static class FNStrikeCell_BetaOnly {
				public const string Name = "ICEOST"; // The XLL will use this to know is a new RTD number
				public const string Description = "Options Strike Cell";
				public const string RtdIDFutures = "*OBST";
				public const string RtdIDStocks = "*OBSTE";
				/// <summary>
				/// Strike at a position in the option root's strike list. The index goes through
				/// strIndex, so 2.0 becomes "2" and a non-numeric value sends an empty third topic.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string optionRoot, object objIndex, string type) {
					string index = XLUdfInfo.XllUtil.strIndex(objIndex);
					string[] parameters = new string[] { type == "S" ? RtdIDStocks : RtdIDFutures, optionRoot, index };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			public static class FNStrikeCell
			{
				public const string Name = "ICEOptionStrike";
				public const string Description = "Options Strike Cell";
				public const string RtdIDFutures = "*OBST";
				public const string RtdIDStocks = "*OBSTE";
				/// <summary>
				/// Same request as FNStrikeCell_BetaOnly: [stock or futures tag, optionRoot,
				/// index].
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string optionRoot, object objIndex, string type) {
					string index = XLUdfInfo.XllUtil.strIndex(objIndex);
					string[] parameters = new string[] { type == "S" ? RtdIDStocks : RtdIDFutures, optionRoot, index };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Market Depth
		public static class MarketDepth {
			#region UDF Market Depth Properties
			public const string Name = "ICEMarketDepth";
			public const string Description = "Market Depth";
			#endregion

			#region UDF Market Depth Definition
			public static class FNDef {
				public const string Name = "ICEMarketDepth";
				public const string Description = "Market Depth Definition";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.MarketDepth.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Market Depth Cell
			public static class FNCell {
				public const string Name = "ICEMarketDepthCell";
				public const string Description = "Market Depth Cell";
				public const string RtdID = "*MD";
				/// <summary>
				/// Market depth cell with topics [RtdID, symbol, field, type, side, index]. type
				/// must not be null, because Replace is called on it.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field, string type, string side, object index) {
					string strIndex = XLUdfInfo.XllUtil.strIndex(index);
					// Commas in type are rewritten as "_c_" before the request is built, so
					// "Bid,Ask" is sent as "Bid_c_Ask".
					type = type.Replace(",", "_c_");
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, symbol, field, type, side, strIndex);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Ice Chat
		public static class IceChat
		{
			#region UDF Recognition Properties
			public const string Name = "ICEChat";
			public const string Description = "Ice Chat";
			#endregion

			#region UDF Recognition Definition
			public static class FNDef
			{
				public const string Name = "ICEChat";
				public const string Description = "Ice Chat Definition";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.IceChat.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Recognition Cell
			public static class FNCell
			{
				public const string Name = "ICEChatCell";
				public const string LegacyName = "ICERecognitionCell";
				public const string Description = "Ice Chat Cell";
				public const string RtdID = "*ICERCGCELL";
				/// <summary>
				/// Chat cell request. count and index go through strIndex, which leaves ints
				/// unchanged. The symbols and fields ranges are flattened with strMatrix and then
				/// encoded with TRemoteString, so each range travels as a single topic.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, object symbols, object fields, int count, string field, int index) {
					string strIndex = XLUdfInfo.XllUtil.strIndex(index);
					string strCount = XLUdfInfo.XllUtil.strIndex(count);
					string strFields = TRemoteString.Encode(XLUdfInfo.XllUtil.strMatrix(fields));
					string strSymbols = TRemoteString.Encode(XLUdfInfo.XllUtil.strMatrix(symbols));
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, strSymbols, strFields, strCount, field, strIndex);
				}
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Waterfall
		public static class Waterfall
		{
			#region UDF Waterfall Properties
			public const string Name = "ICEWaterfall";
			public const string Description = "Waterfall";
			#endregion

			#region UDF Waterfall Definition
			public static class FNDef
			{
				public const string Name = "ICEWaterfall";
				public const string Description = "Waterfall Definition";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.Waterfall.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Waterfall Cell
			public static class FNCell
			{
				public const string Name = "ICEWaterfallCell";
				public const string Description = "Waterfall Cell";
				public const string RtdID = "*ICEWaterfallCell";
				/// <summary>
				/// Waterfall cell request. The symbol range is flattened and encoded into one
				/// topic, the row is converted with strIndex, and every filter string is passed
				/// unchanged in the fixed order shown.
				/// </summary>
				public static object Invoke( XLUdfInfo.DRtdCallback cb,
											 object symbols,
											 string field,
											 int row,
											 string priceFilter,
											 string valueFilter,
											 string sizeFilter,
											 string brokerID,
											 string typeFilter,
											 string conditions,
											 string conditionsLogic) {
					string strIndex = XLUdfInfo.XllUtil.strIndex(row);
					string strSymbols = TRemoteString.Encode(XLUdfInfo.XllUtil.strMatrix(symbols));

					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", 
													  RtdID, strSymbols, field, strIndex,
													  priceFilter, valueFilter, sizeFilter, brokerID, typeFilter,
													  conditions, conditionsLogic);
				}
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Quote Board
		public static class QuoteBoard {
			#region UDF Quote Board Properties
			public const string Name = "ICEQuoteBoard";
			public const string Description = "Quote Board";
			#endregion

			#region UDF Quote Board Definition
			public static class FNDef {
				public const string Name = "ICEQuoteBoard";
				public const string LegacyName = "ICEQB";
				public const string Description = "Quote Board Definition";
				/// <summary>
				/// A static field rather than a const, so it can be reassigned at runtime and every
				/// later board request uses the new tag.
				/// </summary>
				public static string RtdID = "*ICECS";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.QuoteBoard.Description, args);
				}
				/// <summary>
				/// Builds the board request: five fixed slots followed by one slot per extra
				/// argument. With two extra args the array has 7 entries. args must not be null.
				/// When isNull is null, no value is blanked and each one goes through ToXLString.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb,
					object underlyingFilter,
					object strategy,
					object fields,
					object count,
					object[] args,
					Predicate<object> isNull) {

					string[] queryArgs = new string[5 + args.Length];
					queryArgs[0] = RtdID;
					// The filter, strategy and fields ranges are each flattened with strMatrix,
					// honouring isNull, and then encoded so that each range fills exactly one
					// slot.
					queryArgs[1] = TRemoteString.Encode(XLUdfInfo.XllUtil.strMatrix(underlyingFilter, isNull));
					queryArgs[2] = TRemoteString.Encode(XLUdfInfo.XllUtil.strMatrix(strategy, isNull));
					queryArgs[3] = TRemoteString.Encode(XLUdfInfo.XllUtil.strMatrix(fields, isNull));
					queryArgs[4] = isNull != null && isNull(count) ? string.Empty : count.ToXLString();

					// Extra arguments start at slot 5, so args[0] lands at index 5, and each one
					// accepted by isNull is sent as an empty string.
					for (int i = 5; i < queryArgs.Length; i++) {
						object arg = args[i - 5];
						queryArgs[i] = isNull != null && isNull(arg) ? string.Empty : arg.ToXLString();
					}

					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", queryArgs);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Time And Sales
		public static class TimeAndSales {
			#region UDF Time And Sales Properties
			public const string Name = "ICETimeSales";
			public const string Description = "Time And Sales";
			#endregion

			#region UDF Time And Sales Definition
			public static class FNDef {
				public const string Name = "ICETimeSales";
				public const string Description = "Time And Sales Definition";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.TimeAndSales.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Bond Analytics

		#pragma warning disable 612
		public static class BondAnalytics {
			#region Bond Analytics Properties
			public const string Name = "ICEAnalytics";
			public const string Description = "Bond Analytics";
			#endregion

			#region Bond Indicative Definition V1 - Marked for Deprecation
			public static class FNDef {
				public const string Name = "ICEIpa";
				public const string Description = "Bond Analytics Definition";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.BondAnalytics.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion


			#region Bond Indicative Definition V2 - Marked for Deprecation
			public static class FNDefAnalytics {
				public const string Name = "ICEAnalytics";
				public const string Description = "Bond Analytics Definition";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.BondAnalytics.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region Bond Indicative Cell
			public static class FNCell {
				public const string Name = "ICEIpaCell";
				public const string LegacyName = "ICEIPABOND";
				public const string Description = "Ipa Cell";
				public const string RtdID = "*ICEIPACELL";
				/// <summary>
				/// Packs the bond inputs into one semicolon-joined topic,
				/// "symbol;date;priceType;price;TRUE|FALSE", and sends [RtdID, packed, field]. The
				/// date is formatted as yyyyMMdd, or left empty if it cannot be converted. price
				/// must not be null, because strDouble calls ToString on it.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field, object date, string priceType, object price, bool calculate) {
					string strDate = XLUdfInfo.XllUtil.strDateTime(date, "yyyyMMdd");
					string strPrice = XLUdfInfo.XllUtil.strDouble(price);
					// When priceType is null, or ToInputType yields null, the raw priceType text
					// is used instead, so a null stays null and string.Join writes it as an empty
					// part.
					string strPriceType = priceType?.ToInputType()?.ToString() ?? priceType;
					// calculate is upper-cased, so the last part is always "TRUE" or "FALSE".
					string strParameters = string.Join(";", symbol, strDate, strPriceType, strPrice, calculate.ToString().ToUpperInvariant());
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, strParameters, field);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
			#region Bond Analytics Cell
			public static class FNCellAnalytics {
				public const string Name = "ICEAnalyticsCell";
				public const string Description = "Bond Analytics Cell";
				public const string RtdID = "*ICEIPACELL";
				/// <summary>
				/// Same packing as FNCell with two extra parts, giving seven: symbol, date,
				/// priceType, price, quantityType, quantity and the flag. It uses the same RtdID as
				/// FNCell. quantity must not be null for the same reason as price.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string field, object date, string priceType, object price, string quantityType, object quantity,  bool calculate) {
					string strDate = XLUdfInfo.XllUtil.strDateTime(date, "yyyyMMdd");
					string strPrice = XLUdfInfo.XllUtil.strDouble(price);
					string strQuantity = XLUdfInfo.XllUtil.strDouble(quantity);
					string strPriceType = priceType?.ToInputType()?.ToString() ?? priceType;
					// Same fallback rule as priceType: an unmapped or null quantityType is sent as
					// given.
					string strQuantityType = quantityType?.ToQuantityType()?.ToString() ?? quantityType;
					string strParameters = string.Join(";", symbol, strDate, strPriceType, strPrice, strQuantityType, strQuantity, calculate.ToString().ToUpperInvariant());
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, strParameters, field);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}

		#pragma warning restore 612

		#endregion
		#region UDF Expression Builder
		public static class ExpressionBuilder {
			#region UDF Expression Builder Properties
			public const string Name = "ICEExpression";
			public const string Description = "Formula";
			#endregion

			#region UDF Expression Builder Definition
			public static class FNDef {
				public const string Name = "ICEExpression";
				public const string Description = "Expression Builder Definition";
				public const string RtdID = "*ED";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.ExpressionBuilder.Description, args);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Expression Builder Timeline Cell
			public static class FNTimelineCell
			{
				public const string Name = "ICEETC";
				public const string Description = "Expression Timeline Cell";
				public const string RtdID = "*ET";
				/// <summary>
				/// Sends a timeline request under the literal tag "*HT", the same first topic the
				/// time-series timeline uses. The symbol list is encoded into one topic, and
				/// strBarIndex is passed as given.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbolList, string aggregation, string timeRange, string strBarIndex) {
					string strSymbolList = TRemoteString.Encode(symbolList);

					var parameters = new string[] { "*HT", strSymbolList, aggregation, timeRange, strBarIndex };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}

				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Expression Builder Cell
			public static class FNCell
			{
				public const string Name = "ICEFormula";
				public const string Description = "Expression Cell";
				public const string RtdID = "*E";
				/// <summary>
				/// Expression cell with topics [RtdID, encoded symbol, aggregation, bar time]. The
				/// symbol is encoded because it may contain arbitrary expression text.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string aggregation, object barTime) {
					string strBarTime;
					// A double 0 would otherwise be read as the serial base date, so zero is kept
					// to mean the closing bar and is sent as an empty bar-time topic.
					if (barTime is double && (double)barTime == 0)
						// Just bar close, no need to format
						strBarTime = string.Empty;
					else
						strBarTime = XLUdfInfo.XllUtil.strDateTime(barTime);
					// Encode symbol before sending
					string encodedSymbol = TRemoteString.Encode(symbol);
					string[] parameters = new string[] { RtdID, encodedSymbol, aggregation, strBarTime };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Formula Builder
		public static class FormulaBuilder {
			#region UDF Formula Builder Properties
			public const string Name = "ICEFormulas";
			public const string Description = "Formula";
			#endregion

			#region UDF Formula Builder Definition
			public static class FNDef {
				public const string Name = "ICEFormulas";
				public const string Description = "Formula Builder Definition";
				public const string RtdID = "*FDC";

				public static string Invoke(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.FormulaBuilder.Description, args);
				}

				/// <summary>
				/// Formula board request with eight topics: RtdID, root, an always-empty third
				/// slot, the encoded formulas range, then aggregation, the time-range bounds and
				/// the bar count, each flattened with strMatrix. Only the formulas range is also
				/// encoded.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb,
					string root,
					object descriptions,
					object formulas,
					object aggregation,
					object timeRangeFrom,
					object timeRangeTo,
					object numberOfBars,
					Predicate<object> isNull) {
					string strFormulas = TRemoteString.Encode(XLUdfInfo.XllUtil.strMatrix(formulas, isNull));
					string parsedAggregation = XLUdfInfo.XllUtil.strMatrix(aggregation, isNull);
					string parsedTimeRangeFrom = XLUdfInfo.XllUtil.strMatrix(timeRangeFrom, isNull);
					string parsedTimeRangeTo = XLUdfInfo.XllUtil.strMatrix(timeRangeTo, isNull);
					string parsedNumberOfBars = XLUdfInfo.XllUtil.strMatrix(numberOfBars, isNull);

					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "",
						RtdID, root, string.Empty, strFormulas, parsedAggregation,
						parsedTimeRangeFrom, parsedTimeRangeTo, parsedNumberOfBars);
				}
				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Formula Builder Timeline Cell
			public static class FNTimelineCell
			{
				public const string Name = "ICEFTC";
				public const string Description = "Formula Builder Timeline Cell";
				public const string RtdID = "*FC";
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbolList, string aggregation, string timeRange, object barIndex) {
					string strSymbolList = TRemoteString.Encode(symbolList);

					// A null barIndex leaves a null in the last slot, because the ?. operator
					// skips the conversion.
					var parameters = new string[] { "*HT", strSymbolList, aggregation, timeRange, barIndex?.ToXLString() };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}

				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Formula Builder Cell
			public static class FNCell {
				public const string Name = "ICEFC";
				public const string Description = "Formula Builder Cell";
				public const string RtdID = "*FC";
				/// <summary>
				/// Uses the same bar-time rule as the expression cell, with a double 0 sent as
				/// empty. The symbol is encoded, and the request is sent under the "*E" tag.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string aggregation, object barTime) {
					string strBarTime;
					if (barTime is double && (double)barTime == 0)
						// Just bar close, no need to format
						strBarTime = string.Empty;
					else
						strBarTime = XLUdfInfo.XllUtil.strDateTime(barTime);
					// Encode symbol before sending
					string encodedSymbol = TRemoteString.Encode(symbol);
					string[] parameters = new string[] { "*E", encodedSymbol, aggregation, strBarTime };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Forward Curves
		public static class ForwardCurves {
			#region UDF Forward Curves Properties
			public const string Name = "ICECurves";
			public const string Description = "Forward Curves";
			#endregion

			#region UDF Forward Curves Definition
			public static class FNDef {
				public const string Name = "ICECurves";
				public const string Description = "Forward Curves Definition";
				public const string RtdID = "*FCDC";

				/// <summary>
				/// Forward curve definition. It does issue an RTD request, with topics [RtdID, the
				/// caller's address in A1 form, title], where the title comes from GetTitle. caller
				/// must not be null.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, XLEasyCell caller, object[] args) {
					string caller_s = caller.ToStringA1();
					string title = XLUdfInfo.GetTitle(XLUdfInfo.ForwardCurves.Description, args);
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", RtdID, caller_s, title);
				}

				public static string Invoke_bak(object[] args) {
					return XLUdfInfo.GetTitle(XLUdfInfo.ForwardCurves.Description, args);
				}

				public static object Invoke_bak(XLUdfInfo.DRtdCallback cb,
					string root,
					object descriptions,
					object formulas,
					object aggregation,
					object timeRangeFrom,
					object timeRangeTo,
					object numberOfBars,
					Predicate<object> isNull) {
					return XLUdfInfo.ForwardCurves.Description;
				}

				public static XLFunction GetXLFunction(IEnumerable<IXLArgument> args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(IEnumerable<string> args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Fwds Timeline Cell
			public static class FNTimelineCell {
				public const string Name = "ICEFCTC";
				public const string Description = "Forward Curves Timeline Cell";
				public const string RtdID = "*FCC";
				/// <summary>
				/// Like the formula timeline cell, but the symbol argument may be a range: it is
				/// flattened with strMatrix, honouring isNull, before encoding.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, object symbol, string aggregation, string timeRange, object barIndex, Predicate<object> isNull) {
					string strSymbolList = TRemoteString.Encode(XLUdfInfo.XllUtil.strMatrix(symbol, isNull));

					var parameters = new string[] { "*HT", strSymbolList, aggregation, timeRange, barIndex?.ToXLString() };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}

				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion

			#region UDF Formula Builder Cell
			public static class FNCell {
				public const string Name = "ICEFCC";
				public const string Description = "Forward Curves Cell";
				public const string RtdID = "*FCC";
				/// <summary>
				/// Same construction as the formula builder cell: a double 0 bar time is sent as
				/// empty, the symbol is encoded, and the request is sent under the "*E" tag.
				/// </summary>
				public static object Invoke(XLUdfInfo.DRtdCallback cb, string symbol, string aggregation, object barTime) {
					string strBarTime;
					if (barTime is double && (double)barTime == 0)
						// Just bar close, no need to format
						strBarTime = string.Empty;
					else
						strBarTime = XLUdfInfo.XllUtil.strDateTime(barTime);
					// Encode symbol before sending
					string encodedSymbol = TRemoteString.Encode(symbol);
					string[] parameters = new string[] { "*E", encodedSymbol, aggregation, strBarTime };
					return XLUdfInfo.SplitRtdCallback(cb, RtdServerID, "", parameters);
				}
				// HSFXL Overload
				public static XLFunction GetXLFunction(params IXLArgument[] args) {
					return new XLFunction(Name, args);
				}
				public static string GetStrFunction(params string[] args) {
					return XLUdfInfo.BuildStrFunction(Name, args);
				}
			}
			#endregion
		}
		#endregion
		#region UDF Refresh
		/// <summary>
		/// Names of the refresh commands, each with a LegacyName alongside Name except the live
		/// quote board refresh. These classes carry no invoke or formula-building logic.
		/// </summary>
		public static class Refresh
		{
			#region UDF Refresh Document Properties
			public static class FNRefreshDocument {
				public const string Name = "ICERefreshDocument";
				public const string LegacyName = "FSXLRefreshDocument";
				public const string Description = "Refresh Document";
			}
			#endregion

			#region UDF Refresh Selection Properties
			public static class FNRefreshSelection {
				public const string Name = "ICERefreshSelection";
				public const string LegacyName = "FSXLRefreshSelection";
				public const string Description = "Refresh Selection";
			}
			#endregion

			#region UDF Refresh Worksheet Properties
			public static class FNRefreshWorksheet {
				public const string Name = "ICERefreshWorksheet";
				public const string LegacyName = "FSXLRefreshWorksheet";
				public const string Description = "Refresh Worksheet";
			}
			#endregion

			#region UDF Refresh Refresh Live QuoteBoards
			public static class FNRefreshLiveQuoteBoards {
				public const string Name = "ICERefreshLiveQuoteBoards";
				public const string Description = "Refresh Live QuoteBoards";
			}
			#endregion
		}
		#endregion
		#region UDF WebIce - ICE.XL
		/// <summary>
		/// Name and RTD tag of the WebIce cell function. The class has no methods that build a
		/// request.
		/// </summary>
		public static class WebIce {

			#region UDF WebIce Cell
			public static class FNCell {
				public const string Name = "WebIceCell";
				public const string Description = "WebIce Cell";
				public const string RtdID = "*WebIce";
			}
			#endregion
		}
		#endregion
	}
}
