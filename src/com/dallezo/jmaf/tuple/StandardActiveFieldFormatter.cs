/*
 * Turns one field of an ActiveRecord into display text. Every FormatField overload ends in the
 * twelve-parameter overload, which compares the field with StandardActiveFields constants to pick
 * a helper formatter class. Fields matching no constant fall back to the field's declared Type.
 * Most helpers read the value from the record and return "" when it is unbound, clear or
 * undefined; the comma and summary-precision helpers return null instead. The only shared state is
 * the static format pattern strings, and GetDateTime is public so DateTimeFormatter can resolve
 * which date field to read.
 */
using System;
using System.Runtime.CompilerServices;
using FormatDefinition = com.dallezo.jmaf.util.FormatDefinition;
using Price = com.dallezo.jmaf.util.Price;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmaf.tuple
{
/// <summary>
/// Static dispatcher. It holds no state, so calls from any thread depend only on the record and the
/// arguments passed.
/// </summary>
public class StandardActiveFieldFormatter
{
	
	/**
	 *  Format the given field in the given record.
	 *  @param record  Record to format fields in.
	 *  @param field Field to format.
	 *  @return String representation of the field's value. Never returns null.
	 */
	public static System.String FormatField(ActiveRecord record, ActiveField field)
	{
		// Resolves to the FormatDefinition overload (null cannot convert to int), so SYMBOL still
		// gets its ergonomic-name handling there.
		return FormatField(record, field, null, false);
	}
	
	/**
	 *  Format the given field in the given record.
	 *  @param record  Record to format fields in.
	 *  @param field Field to format.
	 *  @param formatDefinition Defines the given format for given formatted output.
	 *  @return String representation of the field's value. Never returns null.
	 */
	public static System.String FormatField(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showIndicator)
	{
        // SymbolFormatter dereferences the ergonomic name, so this path builds one from the raw
        // symbol string, passing it for both name arguments. The caller's formatDefinition and
        // showIndicator are not used for SYMBOL.
        if (field == StandardActiveFields.SYMBOL)
        {
			bool specAndDeliveryFieldsPresent = AreSpecAndDeliveryFieldsPresent(record);
			System.String value_Renamed = (System.String) record.ReadField(field);
			return FormatField(record, field, new SimpleErgonomicName(value_Renamed, value_Renamed, 0), null, false, specAndDeliveryFieldsPresent, false, false, false, 0, null, true);
		}
		
        // Price-type fields with a defined value call formatDefinition.FormatPrice, so callers
        // formatting such fields need to pass a non-null FormatDefinition.
        return FormatField(record, field, null, formatDefinition, showIndicator, false, false, false, false, 0, null, true);
	}
	
	/**
	 *  Format the given field in the given record.
	 *  @param record  Record to format fields in.
	 *  @param field Field to format.
	 *  @param ergonomicName Name to display instead of name from record.
	 *  @param showMonthName Flag to show month name, e.g. 'DEC'.
	 *  @param showDescription Flag to show description, e.g. 'Corn'.
	 *  @param showLongNames Flag to show long name, e.g. '4-vqz'.
	 *  @return String representation of the field's value. Never returns null.
	 */
	public static System.String FormatField(ActiveRecord record, ActiveField field, ErgonomicName ergonomicName, bool showMonthName, bool showDescription, bool showLongNames)
	{
		// Unlike the next overload, this one works out specAndDeliveryFieldsPresent from the
		// record, which costs two extra field reads.
		return FormatField(record, field, ergonomicName, null, false, AreSpecAndDeliveryFieldsPresent(record), showMonthName, showDescription, showLongNames, 0, null, true);
	}
	
	/**
	 *  Format the given field in the given record.
	 *  @param record  Record to format fields in.
	 *  @param field Field to format.
     *  @param ergonomicName Name to display instead of name from record.
     *  @param specAndDeliveryFieldsPresent Flag to tell SymbolFormatters that the spec and delivery fields are present in the record.
     *  @param showMonthName Flag to show month name, e.g. 'DEC'.
     *  @param showDescription Flag to show description, e.g. 'Corn'.
     *  @param showLongNames Flag to show long name, e.g. '4-vqz'.
	 *  @return String representation of the field's value. Never returns null.
	 */
	public static System.String FormatField(ActiveRecord record, ActiveField field, ErgonomicName ergonomicName, bool specAndDeliveryFieldsPresent, bool showMonthName, bool showDescription, bool showLongNames)
	{
		return FormatField(record, field, ergonomicName, null, false, specAndDeliveryFieldsPresent, showMonthName, showDescription, showLongNames, 0, null, true);
	}
	
	/**
	 *  Format the given field in the given record.
	 *  @param record  Record to format fields in.
	 *  @param field Field to format.
     *  @param timeDisplayType Type of time to display. Message, time zone, etc.
     *  @param timeZoneOffset Offset from UTC time for this time.
	 *  @return String representation of the field's value. Never returns null.
	 */
	public static System.String FormatField(ActiveRecord record, ActiveField field, int timeDisplayType, TimeZoneOffset timeZoneOffset)
	{
		// No ergonomic name or format definition is passed, so this overload suits DateTime-typed
		// fields, whose only extra inputs are the display type and time-zone offset.
		return FormatField(record, field, null, null, false, false, false, false, false, timeDisplayType, timeZoneOffset, true);
	}
	
	/**
	 *  Format the given field in the given record.
	 *  @param record  Record to format fields in.
	 *  @param field Field to format.
     *  @param ergonomicName Name to display instead of name from record.
     *  @param formatDefinition Defines the given format for given formatted output.
     *  @param specAndDeliveryFieldsPresent Flag to tell SymbolFormatters that the spec and delivery fields are present in the record.
     *  @param showMonthName Flag to show month name, e.g. 'DEC'.
     *  @param showDescription Flag to show description, e.g. 'Corn'.
     *  @param showLongNames Flag to show long name, e.g. '4-vqz'.
     *  @param timeDisplayType Type of time to display. Message, time zone, etc.
     *  @param timeZoneOffset Offset from UTC time for this time.
	 *  @return String representation of the field's value. Never returns null.
	 */
	public static System.String FormatField(ActiveRecord record, ActiveField field, ErgonomicName ergonomicName, FormatDefinition formatDefinition, bool showIndicator, bool specAndDeliveryFieldsPresent, bool showMonthName, bool showDescription, bool showLongNames, int timeDisplayType, TimeZoneOffset timeZoneOffset, bool showFullPricePrecision)
	{
		// Starting from "" means a field that matches no branch and whose Type matches no fallback
		// formats as an empty string.
		System.String retVal = "";
		
		// For these price fields, showIndicator chooses between plain formatting and formatting
		// with a trailing condition suffix such as " f".
		if (field == StandardActiveFields.LAST || field == StandardActiveFields.ASK || field == StandardActiveFields.BID || field == StandardActiveFields.PREV1 || field == StandardActiveFields.PREVASK1 || field == StandardActiveFields.PREVBID1 || field == StandardActiveFields.PREV2 || field == StandardActiveFields.PREVASK2 || field == StandardActiveFields.PREVBID2 || field == StandardActiveFields.PREV3 || field == StandardActiveFields.PREVASK3 || field == StandardActiveFields.PREVBID3 || field == StandardActiveFields.LAST_OR_SETTLE || field == StandardActiveFields.MEAN)
		{
			if (showIndicator)
				retVal = PriceWithIndicatorFormatter.Format(record, field, formatDefinition, showFullPricePrecision);
			else
				retVal = PriceFormatter.Format(record, field, formatDefinition, showFullPricePrecision);
		}
		else if (field == StandardActiveFields.SYMBOL)
		{
			// Uses the ergonomic name rather than the record's SYMBOL value, so ergonomicName must
			// not be null here.
			retVal = SymbolFormatter.Format(record, ergonomicName, specAndDeliveryFieldsPresent, showMonthName, showDescription, showLongNames);
		}
		else if (field == StandardActiveFields.VOLUME || field == StandardActiveFields.OPEN_INT)
			retVal = IntegerWithIndicatorFormatter.Format(record, field);
		else if (field == StandardActiveFields.NET_CHANGE || field == StandardActiveFields.FORMT_NET_CHANGE)
			retVal = NetChangeFormatter.Format(record, field, formatDefinition, showFullPricePrecision);
		else if (StandardActiveFields.IsPercentField(field))
			retVal = PercentValueFormatter.Format(record, field, true);
		else if (field == StandardActiveFields.SPEC)
			retVal = ForexSpecFormatter.Format(record, field, ergonomicName);
		else if (field == StandardActiveFields.AVERAGE_VOLUME || field == StandardActiveFields.MARKET_CAP)
			retVal = DoubleRounderFormatter.Format(record, field);
		else if (field == StandardActiveFields.REVENUE)
			retVal = DoubleRounderFormatter.Format(record, field, 2);
		else if (field == StandardActiveFields.TREASURY_COUPON)
			retVal = CouponFormatter.Format(record);
		else if (field == StandardActiveFields.STRIKE)
			retVal = DoubleFormatter.Format(record, field);
		else if (field == StandardActiveFields.PE || field == StandardActiveFields.BOOK_VALUE_PER_SHARE)
			retVal = DoubleFormatter.Format(record, field, 2);
		else if (field == StandardActiveFields.DIVIDEND_YIELD)
		{
			// DoubleFormatter does not scale the value, so a stored 2.5 becomes "2.500%".
			// PercentValueFormatter's patterns would instead multiply by 100.
			System.String tempVal1 = DoubleFormatter.Format(record, field, 3);
			// The "%" is added only to non-empty text, so an unset yield shows "" rather than a
			// bare "%".
			retVal = tempVal1 + ((tempVal1 != null && tempVal1.Length > 0)?"%":"");
		}
		else if (field == StandardActiveFields.LAST_WITH_CHANGE)
			retVal = PriceFormatter.Format(record, StandardActiveFields.LAST, formatDefinition, showFullPricePrecision) + " " + NetChangeFormatter.Format(record, StandardActiveFields.NET_CHANGE, formatDefinition, showFullPricePrecision);
		else if (field == StandardActiveFields.BID_ASK)
		{
			// Both prices are formatted before any undefined check, so formatDefinition must be
			// non-null even when both sides are unset.
			retVal = "";
			double bidPrice = record.ReadDoubleField(StandardActiveFields.BID);
			double askPrice = record.ReadDoubleField(StandardActiveFields.ASK);
			System.String bidString = formatDefinition.FormatPrice(bidPrice, true, showFullPricePrecision);
			System.String askString = formatDefinition.FormatPrice(askPrice, true, showFullPricePrecision);
			// Both unset gives "", one unset shows "**" on that side, and identical text gives
			// "bid/=". Otherwise only the changing tail of the ask follows the slash, e.g. bid
			// "101.25" with ask "101.50" gives "101.25/50".
			if (Price.IsUndefined(bidPrice) && Price.IsUndefined(askPrice))
				retVal = "";
			else if (Price.IsUndefined(bidPrice))
				retVal = "**/" + askString;
			else if (Price.IsUndefined(askPrice))
				retVal = bidString + "/**";
			else if (bidString.Equals(askString))
				retVal = bidString + "/=";
			else
				retVal = bidString + "/" + CalcBidAskDiffString(bidString, askString);
		}
		else
		{
			// Fallback by declared value type. A bool value shows "<YES>" unless it is false,
			// which shows "(no)".
			System.Type type = field.Type;
			if (type == typeof(com.dallezo.jmaf.util.Price))
				retVal = PriceFormatter.Format(record, field, formatDefinition, showFullPricePrecision);
			else if (type == typeof(System.Int32?))
				retVal = IntegerFormatter.Format(record, field);
			else if (type == typeof(bool?))
				retVal = ((bool)record.ReadField(field) == false) ? "(no)" : "<YES>"; // non-localized string
			else if (type == typeof(long?))
				retVal = LongFormatter.Format(record, field);
			else if (type == typeof(double?))
				retVal = DoubleFormatter.Format(record, field);
			else if (type  == typeof(System.String))
				retVal = StringFormatter.Format(record, field);
			else if (type == typeof(RString))
				retVal = RStringFormatter.Format(record, field);
			else if (type == typeof(System.DateTime))
				retVal = DateTimeFormatter.Format(record, field, timeDisplayType, timeZoneOffset);
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Returns the shortest tail of askString that differs from bidString and still holds at least
	/// two digits. Strings of unequal length return the whole ask, e.g. "99.75" vs "100.00" gives
	/// "100.00". Both arguments must be non-null.
	/// </summary>
	private static System.String CalcBidAskDiffString(System.String bidString, System.String askString)
	{
		int len = bidString.Length;
		if (askString.Length != len)
		{
			return askString;
		}

        int start;
        // Advances start past the common prefix. For "101.25" and "101.26" it stops at index 5.
        for (start = 0; start < len && bidString[start] == askString[start]; )
        {
            ++start;
        }
		
		// Counts digits in the differing tail. Separators such as '.' are kept in the result but
		// do not count.
		int numDigits = 0;
		
        for (int i = start; i < len; ++i)
        {
            if (char.IsDigit(askString[i]))
            {
                ++numDigits;
            }
		}
		
		// Widens the tail leftward until it has two digits. From index 5 ("6", one digit) it steps
		// to index 4 ('2'), giving "26".
		while (start > 0 && numDigits < 2)
        {
            --start;
            if (char.IsDigit(askString[start]))
            {
                ++numDigits;
            }
		}
			
		return askString.Substring(start);
	}
	
	/// <summary>
	/// True only when both SPEC and DELIVERY read non-null. SymbolFormatter uses this to choose
	/// between short and long names for forex records.
	/// </summary>
	private static bool AreSpecAndDeliveryFieldsPresent(ActiveRecord record)
	{
		bool specPresent = record.ReadField(StandardActiveFields.SPEC) != null;
		bool deliveryPresent = record.ReadField(StandardActiveFields.DELIVERY) != null;
		
		return specPresent && deliveryPresent;
	}
	
	/**
	 *  Format the given field displaying decimals pertaining to direct fields available from IRepositoryLink.
	 *  @param record       Record to format fields in.
	 *  @param field        Field to format.
	 *  @return String representation of the field's value, or null if the field has no displayable value.
	 */
	public static System.String FormatWithSummaryPrecision(ActiveRecord record, ActiveField field)
	{
		// Unlike FormatField, this and FormatWithComas can return null, so callers must handle
		// null.
		return SummaryPrecisionFormatter.Format(record, field);
	}
	
	/**
	 *  Format the given field as a whole number with thousands separators.
	 *  @param record       Record to format fields in.
	 *  @param field        Field to format.
	 *  @return String representation of the field's value, or null if the field has no displayable value.
	 */
	public static System.String FormatWithComas(ActiveRecord record, ActiveField field)
	{
		// The helper returns null for fields that are not variable-precision, so only those fields
		// produce text.
		return ComasFormatter.Format(record, field);
	}
	
	/**
	 *  Get the dateTime object.
	 *  @param record       Record to format fields in.
	 *  @param field        Field to format.
     *  @param timeDisplayType Type of time to display. Message, time zone, etc.
     *  @param timeZoneOffset Offset from UTC time for this time.
	 *  @return Date Time that was looked for in the record.
	 */
	public static System.Object GetDateTime(ActiveRecord record, ActiveField field, int timeDisplayType, TimeZoneOffset timeZoneOffset)
	{
		// Returns a boxed DateTime, or null for EXPIRATION when TYPE reads 6. DateTimeFormatter
		// maps null to default(DateTime), which then displays as "".
		System.DateTime dt = System.DateTime.MinValue;
		ActiveField f = field;
		int recType = record.ReadIntField(StandardActiveFields.TYPE);
		// LAST_DATE has no value of its own here: it reads EXPIRATION when TYPE is 6 and LAST_TIME
		// otherwise.
		if (field == StandardActiveFields.LAST_DATE)
		{
            if (recType == 6)
            {
                f = StandardActiveFields.EXPIRATION;
            }
            else
            {
                f = StandardActiveFields.LAST_TIME;
            }
		}
        if (field == StandardActiveFields.EXPIRATION && recType == 6)
        {
            return null; // no EXPIRATION displayed for option series yet
        }

        // The cast requires the record to hold a DateTime for the chosen field.
        dt = (System.DateTime) record.ReadField(f);
		// default(DateTime) equals DateTime.MinValue, which DateTimeFormatter treats as empty. An
		// unbound date therefore returns MinValue rather than null.
		System.DateTime? retVal = new System.DateTime?(default(System.DateTime));
		
		if (!FieldValueMap.IsUnbound(dt))
		{
			retVal = dt;
		}
		return retVal;
	}
}


    /// <summary>
    /// Formats numeric variable-precision fields as whole numbers with group separators. It returns
    /// null for other fields, null values, unsupported types and sentinel values.
    /// </summary>
    class ComasFormatter
    {
        /// <summary>
        /// All placeholders are optional '#', so zero formats as an empty string rather than "0".
        /// The group separator comes from the current culture.
        /// </summary>
        private static System.String ourComasDecimalFormat = "#,###";

        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            if (!StandardActiveFields.IsVariablePrecisionField(field))
            {
                return null;
            }

            System.Object fieldVal = record.ReadField(field);
            if (fieldVal == null)
                return null;

            long longFieldValue = 0L;

            // The cast to long truncates toward zero, so 1234567.89 becomes 1234567 and displays
            // as "1,234,567" in a culture that uses commas.
            if (fieldVal is double?)
            {
                longFieldValue = (long)((System.Nullable<double>)fieldVal).Value;
            }
            else if (fieldVal is int?)
            {
                longFieldValue = ((System.Nullable<int>)fieldVal).Value;
            }
            else if (fieldVal is long?)
            {
                longFieldValue = ((System.Nullable<long>)fieldVal).Value;
            }
            else
            {
                return null;
            }

            // Sentinel checks run on the converted long, so a double sentinel is compared after
            // truncation.
            if (FieldValueMap.IsUnbound(longFieldValue) || FieldValueMap.IsClear(longFieldValue) || longFieldValue == Price.undefinedInt)
            {
                return null;
            }

            return longFieldValue.ToString(ourComasDecimalFormat);
        }
    }


    /// <summary>
    /// Same gatekeeping as ComasFormatter, but it keeps the value as a double and leaves the
    /// decimal places to FormatDefinition.FormatWithSummaryPrecision.
    /// </summary>
    class SummaryPrecisionFormatter
    {

        public static System.String Format(ActiveRecord record, ActiveField field)
        {

            if (!StandardActiveFields.IsVariablePrecisionField(field))
            {
                return null;
            }

            System.Object fieldVal = record.ReadField(field);
            if (fieldVal == null)
                return null;

            // Unlike ComasFormatter, a value of another type is not rejected. It stays 0.0 and
            // goes through the same sentinel checks.
            double doubleFieldValue = 0.0d;

            if (fieldVal is double?)
            {
                doubleFieldValue = ((System.Nullable<double>)fieldVal).Value;
            }
            else if (fieldVal is int?)
            {
                doubleFieldValue = ((System.Nullable<int>)fieldVal).Value;
            }
            else if (fieldVal is long?)
            {
                doubleFieldValue = ((System.Nullable<long>)fieldVal).Value;
            }

            if (FieldValueMap.IsUnbound(doubleFieldValue) || FieldValueMap.IsClear(doubleFieldValue) || doubleFieldValue == Price.undefinedInt)
            {
                return null;
            }

            return FormatDefinition.FormatWithSummaryPrecision(doubleFieldValue);
        }
    }


    class SymbolFormatter
    {
		
		/// <summary>
		/// Builds the symbol label. It picks the long or short ergonomic name, optionally expands a
		/// trailing month code or replaces the name with the description, then appends a delay tag.
		/// ergonomicName must be non-null.
		/// </summary>
		public static System.String Format(ActiveRecord record, ErgonomicName ergonomicName, bool specAndDeliveryFieldsPresent, bool showMonthName, bool showDescription, bool showLongNames)
		{
			System.String description = null;
			if (showDescription)
			{
				// An empty description is treated like a missing one, so it never replaces the
				// name.
				description = (System.String) record.ReadField(StandardActiveFields.DESCRIPTION);
				if (description != null && description.Length <= 0)
				{
					description = null;
				}
			}
			
			int recType = record.ReadIntField(StandardActiveFields.TYPE);
			bool isForexRecord = recType == FieldValueMap.SPREAD_TYPE || recType == FieldValueMap.SPOT_TYPE;

            System.String theName = null;
            // Forex spread or spot records lacking SPEC or DELIVERY use the long name even when
            // showLongNames is false.
            if (showLongNames || (isForexRecord && !specAndDeliveryFieldsPresent))
            {
                theName = ergonomicName.LongName;
            }
            else
            {
                theName = ergonomicName.ShortName;
            }

            // For non-forex records with showMonthName, the description is passed as the
            // replacement prefix. For example "CLZ25" becomes "CL DEC 25", or "<description> DEC
            // 25" when a description is set.
            if (!isForexRecord && showMonthName)
            {
                theName = GetTextWithMonthName(theName, description, record);
            }
            else if (description != null)
            {
                theName = description;
            }
			
			// A positive DELAY tags the name: MINUTES_DELAYED 10 gives "CL DEC 25 [10]", and a
			// non-positive minute count gives " [D]".
			int delay = record.ReadIntField(StandardActiveFields.DELAY);
			if (delay > 0)
			{
				delay = record.ReadIntField(StandardActiveFields.MINUTES_DELAYED);
				if (delay > 0)
				{
					theName = theName + " [" + delay.ToString() + "]";
				}
				else
				{
					theName += " [D]";
				}
			}
			
			return theName;
		}
		
		/// <summary>
		/// Parses a trailing month letter plus year digits, with an optional dash-suffix after the
		/// digits. When symbolName is non-null it replaces the text before the month letter. When
		/// parsing fails it returns symbolName if set, otherwise the input text.
		/// </summary>
		private static System.String GetTextWithMonthName(System.String text, System.String symbolName, ActiveRecord record)
		{
			if (text == null)
			{
				text = "";
			}
			
			// Empty text returns symbolName, or "" when that is null too.
			int posn = text.Length - 1;
			int numEndIndex = 0;
			
			if (posn < 0)
			{
				if (symbolName != null)
				{
					return symbolName;
				}
				return "";
			}
			
			System.String optionCall = null;
			
			// Call/put suffix.
			if (!char.IsDigit(text[posn]))
			{
				// An EXCHANGE value of "FX" skips month parsing entirely for names that end in a
				// non-digit.
				optionCall = (System.String) record.ReadField(StandardActiveFields.EXCHANGE);
				if (optionCall != null && !"".Equals(optionCall) && "FX".Equals(optionCall))
				{
					if (symbolName != null)
					{
						return symbolName;
					}
					else
					{
						return text;
					}
				}
				else
				{
					// For "ABCZ25-C", LastIndexOf("-") is 6, so tempIndex is 5 (the '5'),
					// optionCall becomes "-C" and numEndIndex marks the year's last digit.
					int tempIndex = text.LastIndexOf("-") - 1;
					// With no dash, tempIndex falls to the last character. That character is a
					// non-digit on this path, so the check below returns the fallback.
					if (tempIndex <= 0)
					{
						tempIndex = text.Length - 1;
					}
					else
					{
						optionCall = text.Substring(tempIndex + 1);
					}
					numEndIndex = tempIndex;
					
					if (tempIndex > 0 && char.IsDigit(text[tempIndex]))
					{
						posn = tempIndex;
					}
					else
					{
						if (symbolName != null)
						{
							return symbolName;
						}
						return text;
					}
				}
			}
			
			// Walks left over the year digits. For "ABCZ25-C" posn goes from 5 to 3, landing on
			// the month letter 'Z'.
			while (posn >= 0 && char.IsDigit(text[posn]))
			{
				posn--;
			}
			
			// All digits means there is no month letter, so parsing gives up.
			if (posn < 0)
			{
				if (symbolName != null)
				{
					return symbolName;
				}
				return text;
			}
			
			System.Char month = text[posn];
			System.String monthName = null;
			
			// Standard futures month codes. Any other letter ends parsing with the fallback.
			switch (month)
			{
				case 'F': 
					monthName = "JAN";
					break;
				
				case 'G': 
					monthName = "FEB";
					break;
				
				case 'H': 
					monthName = "MAR";
					break;
				
				case 'J': 
					monthName = "APR";
					break;
				
				case 'K': 
					monthName = "MAY";
					break;
				
				case 'M': 
					monthName = "JUN";
					break;
				
				case 'N': 
					monthName = "JUL";
					break;
				
				case 'Q': 
					monthName = "AUG";
					break;
				
				case 'U': 
					monthName = "SEP";
					break;
				
				case 'V': 
					monthName = "OCT";
					break;
				
				case 'X': 
					monthName = "NOV";
					break;
				
				case 'Z': 
					monthName = "DEC";
					break;
				
				default: 
					if (symbolName != null)
					{
						return symbolName;
					}
					return text;
			}
			
			// With a dash suffix, the year is the digits between the month letter and numEndIndex
			// ("25" for "ABCZ25-C"). Otherwise it is everything after the letter.
			System.String year = (numEndIndex == 0)?text.Substring(posn + 1):text.Substring(posn + 1, (numEndIndex + 1 - (posn + 1)) - (0));
			// A one-digit year is widened using the current year's tens digit c2 and units digit
			// c1. With c2 2 and c1 4, "5" becomes "25" and "3" becomes "33", rolling to the next
			// decade. Tens digit 9 rolls over to "0".
			if (year.Length == 1)
			{
				int yearNum = System.Convert.ToInt32(year);
				int iyear = System.DateTime.Now.Year;
				int c1 = iyear - (10 * (iyear / 10));
				int c2 = (iyear / 10) - (10 * (iyear / 100));
				
				if (yearNum >= c1)
					year = c2.ToString() + year;
				else
					year = ((c2 == 9)?"0":(c2 + 1).ToString()) + year;
			}
			
			// Joins prefix, month name, year and any suffix: "ABCZ25-C" gives "ABC DEC 25-C".
			return ((symbolName != null)?symbolName:text.Substring(0, posn).Trim()) + " " + ((monthName != null)?monthName:month.ToString()) + " " + year + ((optionCall != null)?optionCall:"");
		}
	}


    class PriceWithIndicatorFormatter
    {

        /// <summary>
        /// Output is the formatted price, a space and at most one letter. LAST and LAST_OR_SETTLE
        /// show "c" when closed, "s" for settle (LAST_OR_SETTLE only, not closed), or "f" when
        /// fast. BID and ASK show "f" when fast.
        /// </summary>
        public static System.String Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision)
        {
            int conditionFlag = record.ReadIntField(StandardActiveFields.CONDITION_FLAG);
            bool isClosed = (conditionFlag & StandardActiveFields.CONDITION_BIT_CLEARDOWN) != 0;
            bool isSettle = (conditionFlag & StandardActiveFields.CONDITION_BIT_SETTLE) != 0;
			
            // Passing the already-read flag keeps PriceFormatter from reading CONDITION_FLAG a
            // second time.
            System.String formatted = PriceFormatter.Format(record, field, formatDefinition, conditionFlag, showFullPricePrecision);
			
            // An empty price still produces output when closed (just " ") or when LAST_OR_SETTLE
            // is settled (" s"). Any other empty price returns "".
            if (!"".Equals(formatted) || (((field == StandardActiveFields.LAST || field == StandardActiveFields.LAST_OR_SETTLE) && isClosed) || field == StandardActiveFields.LAST_OR_SETTLE && isSettle))
            {
                System.String indicator = " ";
                if ((field == StandardActiveFields.LAST || field == StandardActiveFields.LAST_OR_SETTLE))
                {
                    if (isClosed)
                    {
                        // The "c" is shown only beside a real price, so a closed field with no
                        // price yields a lone space.
                        if (!"".Equals(formatted))
                            indicator += "c";
                    }
                    else if (field == StandardActiveFields.LAST_OR_SETTLE && isSettle)
                    {
                        indicator += "s";
                    }
                    else if ((conditionFlag & StandardActiveFields.CONDITION_BIT_FAST) != 0)
                    {
                        indicator += "f";
                    }
                }
                if (field == StandardActiveFields.ASK || field == StandardActiveFields.BID)
                {
                    if ((conditionFlag & StandardActiveFields.CONDITION_BIT_FAST) != 0)
                    {
                        indicator += "f";
                    }
                }
                // Fields with a price but no matching condition get a trailing space, e.g. "101.25
                // ".
                return formatted + indicator;
            }
            else
            {
                return "";
            }
        }
    }


    class PositionFormatter
    {

        private static System.String ourDF = "0.00";

        /// <summary>
        /// Shows the absolute value as a dollar amount with two decimals. Positive values give
        /// "$12.50", while zero and negative values are bracketed: -12.5 gives "($12.50)" and 0
        /// gives "($0.00)".
        /// </summary>
        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            double value = record.ReadDoubleField(field);
            if (double.IsNaN(value) || FieldValueMap.IsUnbound(value) || FieldValueMap.IsClear(value))
            {
                return "";
            }

            System.String absValue = Math.Abs(value).ToString(ourDF);

            if (value > 0)
            {
                return "$" + absValue;
            }
            else
            {
                return "($" + absValue + ")";
            }
        }
    }


        class PositionSharesFormatter
    {

        /// <summary>
        /// At least two and at most four decimals: 3 gives "3.00" and 1.23456 gives "1.2346".
        /// </summary>
        private static System.String our2DoubleDF = "0.00##";

        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            double value = record.ReadDoubleField(field);
            if (FieldValueMap.IsUnbound(value) || FieldValueMap.IsClear(value))
            {
                return "";
            }

            return value.ToString(our2DoubleDF);
        }
    }
    class PriceFormatter
    {
        public static System.String Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision)
        {
            // int.MinValue marks "flag not supplied" for the overload below.
            return Format(record, field, formatDefinition, int.MinValue, showFullPricePrecision);
        }

        public static System.String Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, int conditionFlag, bool showFullPricePrecision)
        {
            double value = record.ReadDoubleField(field);
            if (field == StandardActiveFields.LAST)
            {
                if (conditionFlag == int.MinValue)
                {
                    conditionFlag = record.ReadIntField(StandardActiveFields.CONDITION_FLAG);
                }
            }
			
            // Any of the three sentinel tests yields "". Only a real value reaches
            // formatDefinition, which makes the format definition optional for unset prices.
            if (Price.IsUndefined(value) || FieldValueMap.IsUnbound(value) || FieldValueMap.IsClear(value))
            {
                return "";
            }
            else
            {
                return formatDefinition.FormatPrice(value, /* withGrouping = */ true, showFullPricePrecision);
            }
        }
    }


    class IntegerWithIndicatorFormatter
    {
        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            System.String formatted = IntegerFormatter.Format(record, field);
            System.String indicator = "";
            int conditionFlag = record.ReadIntField(StandardActiveFields.CONDITION_FLAG);
            if (!"".Equals(formatted))
            {
                // The "e" suffix marks volume or open interest whose ACTUAL condition bit is
                // clear. Unset values get no suffix.
                if ((field == StandardActiveFields.VOLUME && ((conditionFlag & StandardActiveFields.CONDITION_BIT_VOLUMEACTUAL) == 0)) || (field == StandardActiveFields.OPEN_INT && ((conditionFlag & StandardActiveFields.CONDITION_BIT_OPENINTACTUAL) == 0)))
                    indicator = "e";
            }
            // For example, volume 12345 with the VOLUMEACTUAL bit clear gives "12345e".
            return formatted + indicator;
        }
    }

    class IntegerFormatter
    {
        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            int value = record.ReadIntField(field);
            if (FieldValueMap.IsUnbound(value) || FieldValueMap.IsClear(value))
            {
                return "";
            }
            // Negative DTE and TDTE values are hidden rather than shown.
            if (field == StandardActiveFields.DTE || field == StandardActiveFields.TDTE)
            {
                if (value < 0)
                    return "";
            }
            return System.Convert.ToString(value);
        }
    }

    class LongFormatter
    {
        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            System.Object objVal = record.ReadField(field);
            // A null value is replaced by Price.undefinedInt widened to long before the sentinel
            // checks. If it passes them, Convert.ToString of the null object still returns "".
            long value = (objVal != null) ? ((System.Nullable<long>)objVal).Value : Price.undefinedInt;
            if (FieldValueMap.IsUnbound(value) || FieldValueMap.IsClear(value))
            {
                return "";
            }
            else
            {
                return System.Convert.ToString(objVal);
            }
        }
    }

    class NetChangeFormatter
    {
        public static System.String Format(ActiveRecord record, ActiveField field, FormatDefinition formatDefinition, bool showFullPricePrecision)
        {
            // Uses the same sentinel tests as PriceFormatter. Positive changes get an explicit
            // "+", while zero and negatives are left as FormatPrice renders them.
            double value = record.ReadDoubleField(field);
            if (Price.IsUndefined(value) || FieldValueMap.IsUnbound(value) || FieldValueMap.IsClear(value))
            {
                return "";
            }
            else
            {
                System.String formatted = formatDefinition.FormatPrice(value, /* withGrouping = */ true, showFullPricePrecision);
                if (value > 0)
                    formatted = "+" + formatted;
                return formatted;
            }
        }
    }

        class PercentValueFormatter
        {
        /// <summary>
        /// The .NET "%" specifier multiplies by 100, so 0.0123 becomes "+1.23%" and -0.0123 becomes
        /// "-1.23%". With two sections, zero uses the first one, giving "+0.00%" or "0.00%".
        /// </summary>
        private static System.String ourSignPercentDF = "+##0.00%;-##0.00%";
        private static System.String ourNoSignPercentDF = "##0.00%;-##0.00%";
        /// <summary>
        /// In the three-decimal variants the negative section keeps two decimals and two integer
        /// digits, so -0.0123 gives "-01.23%" while 0.0123 gives "+1.230%".
        /// </summary>
        private static System.String ourSign3PercentDF = "+##0.000%;-##00.00%";
        private static System.String ourNoSign3PercentDF = "##0.000%;-##00.00%";
        
        public static System.String Format(ActiveRecord record, ActiveField field, bool showPlusSign)
        {
        	// -1 selects the two-decimal patterns, since only 3 is treated specially.
        	return Format(record, field, showPlusSign, -1);
        }
        
        public static System.String Format(ActiveRecord record, ActiveField field, bool showPlusSign, int decimals)
        {
            double value = record.ReadDoubleField(field);
            // Unlike most helpers, this checks only Price.IsDefined, not the unbound or clear
            // sentinels.
            if (Price.IsDefined(value))
            {
            	if (decimals == 3)
            	{
	                if (!showPlusSign)
	                {
	                	return value.ToString(ourNoSign3PercentDF);
					}
	                else
	                {
	                    return value.ToString(ourSign3PercentDF);
	                }
				}
				else
				{
	                if (!showPlusSign)
	                {
	                	return value.ToString(ourNoSignPercentDF);
					}
	                else
	                {
	                    return value.ToString(ourSignPercentDF);
	                }
				}
			}
			else
			{
				return "";
			}
		}
	}

        class ForexSpecFormatter
        {

        /// <summary>
        /// For forex spread or spot records, returns the three letters just before the tenor, e.g.
        /// "GBPCHF1M" gives "CHF", or the last three letters, e.g. "GBPCHF" gives "CHF". Other
        /// record types give "". The name comes from the uppercased long ergonomic name, or from
        /// SYMBOL when no ergonomic name is given.
        /// </summary>
        public static System.String Format(ActiveRecord record, ActiveField field, ErgonomicName ergonomicName)
        {
            System.String name = (ergonomicName != null)?ergonomicName.LongName.ToUpper().Trim():(System.String) record.ReadField(StandardActiveFields.SYMBOL);
            if (record.ReadIntField(StandardActiveFields.TYPE) == FieldValueMap.SPREAD_TYPE || record.ReadIntField(StandardActiveFields.TYPE) == FieldValueMap.SPOT_TYPE)
            {
                if (name.EndsWith("D") || name.EndsWith("W") || name.EndsWith("M") || name.EndsWith("Y"))
                {
                    int i = name.Length - 2;
                    // Skips the tenor digits. For "GBPCHF1M", i moves from 6 ('1') to 5 ('F').
                    for (; i >= 0; i--)
                    {
                        if (!char.IsDigit(name[i])) break;
                    }
                    // Takes the three characters ending at i, i.e. Substring(3, 3) for "GBPCHF1M".
                    return name.Substring(i - 2, (i + 1) - (i - 2));
                }
                else
                {
                    return name.Substring(name.Length - 3);
                }
            }
            else
            {
                return "";
            }
        }
    }


        class ForexDeliveryFormatter
        {

            /// <summary>
            /// Returns the delivery label, padded with two spaces. Forex names with a tenor give
            /// the tenor ("  1M" for "GBPCHF1M"), other forex names give "  Spot", and futures give
            /// a month-year label. ergonomicName must be non-null.
            /// </summary>
            public static System.String Format(ActiveRecord record, ActiveField field, ErgonomicName ergonomicName)
            {
                System.String name = ergonomicName.LongName.ToUpper().Trim();
                if (record.ReadIntField(StandardActiveFields.TYPE) == FieldValueMap.SPREAD_TYPE || record.ReadIntField(StandardActiveFields.TYPE) == FieldValueMap.SPOT_TYPE)
                {
                    if (name.EndsWith("D") || name.EndsWith("W") || name.EndsWith("M") || name.EndsWith("Y"))
                    {
                        int i = name.Length - 2;
                        for (; i >= 0; i--)
                        {
                            if (!char.IsDigit(name[i])) break;
                        }
                        return "  " + name.Substring(i + 1);
                    }
                    else
                    {
                        return "  Spot";
                    }
                }
                else
                {
                    if (record.ReadIntField(StandardActiveFields.TYPE) == FieldValueMap.FUTURES_TYPE)
                    {
                        return "  " + GetDeliveryForFutures(name);
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            
        /// <summary>
        /// Turns a trailing month code and year into a label like "Dec'25" for "ECZ25", dropping
        /// the prefix. Text whose last character is not a digit is returned unchanged.
        /// </summary>
        private static System.String GetDeliveryForFutures(System.String text)
        {
            int posn = text.Length - 1;
            if (!char.IsDigit(text[posn]))
            {
                return text;
            }
            while (posn >= 0 && char.IsDigit(text[posn]))
            {
                posn--;
            }
            char month = text[posn];
            System.String monthName = null;
            switch (month)
            {
                case 'F':  monthName = "Jan"; break;
				
                case 'G':  monthName = "Feb"; break;
				
                case 'H':  monthName = "Mar"; break;
				
                case 'J':  monthName = "Apr"; break;
				
                case 'K':  monthName = "May"; break;
				
                case 'M':  monthName = "Jun"; break;
				
                case 'N':  monthName = "Jul"; break;
				
                case 'Q':  monthName = "Aug"; break;
				
                case 'U':  monthName = "Sep"; break;
				
                case 'V':  monthName = "Oct"; break;
				
                case 'X':  monthName = "Nov"; break;
				
                case 'Z':  monthName = "Dec"; break;
            }
            System.String year = text.Substring(posn + 1);
            text = monthName + "'" + year;
            return text;
        }
    }


    class CouponFormatter
    {

        /// <summary>
        /// Reads TREASURY_COUPON_STR, not the field the dispatcher matched, so the coupon shows the
        /// stored text as is, or "" when absent.
        /// </summary>
        public static System.String Format(ActiveRecord record)
        {
            object valueObject = record.ReadField(StandardActiveFields.TREASURY_COUPON_STR);
            if (valueObject == null)
            {
                return "";
            }
            else
            {
                return (string)valueObject;
            }
        }
    }


    class DoubleRounderFormatter
    {
        /// <summary>
        /// The overload chain defaults to 0 decimals, non-strict, keeping the sign and no grouping.
        /// MARKET_CAP and AVERAGE_VOLUME therefore show whole numbers.
        /// </summary>
        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            return Format(record, field, 0);
        }
        
        public static System.String Format(ActiveRecord record, ActiveField field, int decimals)
        {
        	return Format(record, field, decimals, false);
        }
        
        public static System.String Format(ActiveRecord record, ActiveField field, int decimals, bool strictDecimals)
        {
        	return Format(record, field, decimals, true, false, strictDecimals);
        }
        
        public static System.String Format(ActiveRecord record, ActiveField field, int decimals, bool withMinusSign, bool withGrouping, bool strictDecimals)
        {
            double value = record.ReadDoubleField(field);
            if (double.IsNaN(value) || FieldValueMap.IsUnbound(value) || FieldValueMap.IsClear(value))
            {
                return "";
            }
            
            // The decimal count is clamped to 0–9 so Substring stays within the ten-character
            // template. For example, 12 becomes 9 and -3 becomes 0.
            decimals = Math.Max(0, Math.Min(9, decimals));
            if (decimals > 0)
            {
            	// Strict uses '0' so decimals are always shown; otherwise '#' drops trailing
            	// zeros. With 2 decimals, 1234.5 gives "1234.50" strict or "1234.5" non-strict.
            	System.String ourDoubleFormat = strictDecimals ? "0000000000" : "##########";
            	ourDoubleFormat = "0." + ourDoubleFormat.Substring(0, decimals);
            	value = withMinusSign ? value : Math.Abs(value);
                return value.ToString((withGrouping ? ",##" : "") + ourDoubleFormat);
            }
            
            // Math.Round uses round-half-to-even by default, so 2.5 shows "2" and 3.5 shows "4".
            return System.Convert.ToString(Math.Round(withMinusSign ? value : Math.Abs(value)));
        }
    }

        class DoubleFormatter
        {
        /// <summary>
        /// Up to six decimals with trailing zeros dropped: 12.5 gives "12.5" and 1.23456789 gives
        /// "1.234568".
        /// </summary>
        private static System.String ourDoubleDF = "0.######";
        private static System.String our2DoubleDF = "0.00";
        private static System.String our3DoubleDF = "0.000";	
        private static System.String our4DoubleDF = "0.0000";	
        
        public static System.String Format(ActiveRecord record, ActiveField field)
        {
        	return Format(record, field, -1);
        }
        
        public static System.String Format(ActiveRecord record, ActiveField field, int decimals)
        {
            double value = record.ReadDoubleField(field);
            if (double.IsNaN(value) || FieldValueMap.IsUnbound(value) || FieldValueMap.IsClear(value))
            {
                return "";
            }
            
            // Only 2, 3 and 4 select fixed decimals. Any other count, including the -1 default,
            // uses the six-place pattern.
            if (decimals == 2)
                return value.ToString(our2DoubleDF);
            else if (decimals == 3)
                return value.ToString(our3DoubleDF);
            else if (decimals == 4)
                return value.ToString(our4DoubleDF);
            else
                return value.ToString(ourDoubleDF);
        }
    }


    class StringFormatter
    {

        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            // The cast requires the stored value to be a string or null. Null becomes "".
            System.String value_Renamed = (System.String) record.ReadField(field);
            if (value_Renamed == null)
            {
                value_Renamed = "";
            }
            return value_Renamed;
        }
    }


    class RStringFormatter
    {

        public static System.String Format(ActiveRecord record, ActiveField field)
        {
            // Null becomes ""; otherwise the text is whatever RString.ToString returns.
            RString value_Renamed = (RString) record.ReadField(field);
            if (value_Renamed == null)
            {
                return "";
            }
            else
            {
                return value_Renamed.ToString();
            }
        }
    }

        class DateTimeFormatter
        {
        private static readonly System.String myDecimalFormat = "00";
        
        public static System.String Format(ActiveRecord record, ActiveField field, int timeDisplayType, TimeZoneOffset timeZoneOffset)
        {
            // GetDateTime returns null for EXPIRATION on TYPE 6. The ?? default turns that into
            // DateTime.MinValue, which the next check shows as "".
            System.DateTime dt = (System.DateTime?) StandardActiveFieldFormatter.GetDateTime(record, field, timeDisplayType, timeZoneOffset) ?? default;
            System.String timString = "";
            
            if (dt != System.DateTime.MinValue && !FieldValueMap.IsUnbound(dt))
            {
                // Date-only fields show "MM/dd/yy". This includes every
                // StandardAdditionalyProvidedActiveField except NEWS_STORY_FLAG_TIME. The "/"
                // follows the current culture's date separator.
                if (field == StandardActiveFields.EXPIRATION || field == StandardActiveFields.LAST_DATE || field == StandardActiveFields.DELIVERY_DATE || field == StandardActiveFields.MATURITY_DATE || field == StandardActiveFields.FIFTYTWO_HIGH_DATE || field == StandardActiveFields.FIFTYTWO_LOW_DATE || field == StandardActiveFields.XDIV_DATE || field == StandardActiveFields.PREV_XDIV_DATE || field == StandardActiveFields.CONTRACT_HIGH_DATE || field == StandardActiveFields.CONTRACT_LOW_DATE || field == StandardActiveFields.CURRENT_TRADING_DATE || (field is StandardAdditionalyProvidedActiveField && field != StandardActiveFields.NEWS_STORY_FLAG_TIME))
                {
                    // Dates falling in 1969 or 1970 are shown as empty.
                    if (dt.Year == 1969 || dt.Year == 1970)
                    {
                        timString = "";
                    }
                    else
                    {
                        timString = dt.ToString("MM/dd/yy");
                    }
                }
                else
                {
                    if ((field == StandardActiveFields.LastTradeTime) || (field == StandardActiveFields.NEWS_STORY_FLAG_TIME))
                    {
                        if (dt.Year == 1969 || dt.Year == 1970)
                        {
                            timString = "";
                        }
                        else
                        {
                            timString = dt.ToString("MM/dd/yy");
                        }
                    }

                    // Other fields show a 24-hour time such as "14:05:09", and stay empty for
                    // years 1969 and 1970.
                    if (dt.Year != 1969 && dt.Year != 1970)
                    {
                        // The colons are quoted literals, so the time separator is always ":"
                        // regardless of the current culture.
                        timString = dt.ToString("HH':'mm':'ss");
                    }
                }
            }
            
            return timString;
        }
    }
}
