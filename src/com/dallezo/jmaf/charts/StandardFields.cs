/*
 * Holds a fixed catalog of time-series fields, each with an integer ordinal, and offers lookups
 * and filters over it. The static constructor fills AllFields, SymbolFields and ExpressionFields
 * from the field instances. It then builds the internal-name and display-name dictionaries, and
 * assigning a new FlexFields or CloudQuantFields set rebuilds the internal-name dictionary from
 * all three sources. Ordinal and GetByName lookups scan AllFields in registration order, while
 * GetFieldByInternalName and GetFieldByName go through the dictionaries. The two system fields
 * stay null until Init is called, and the filter methods return new arrays without changing the
 * shared collections.
 */
using com.dallezo.jmaf.tuple;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.dallezo.jmaf.charts
{
    public class StandardFields
    {
        /// <summary>
        /// barDate and barTime both carry the name "BarTime" and reuse the date and time ordinals.
        /// Neither is in AllFields, so GetByOrdinal(1000) returns date, not barDate. Static
        /// initializers run in textual order, so date and time are still null here; the static
        /// constructor sets MappedToField again once they are built.
        /// </summary>
        public static readonly TimeSeriesField barDate = new TimeSeriesField("BarTime", typeof(DateTime), dateOrdinal)
        {
            MappedToField = date
        };
        public static readonly TimeSeriesField barTime = new TimeSeriesField("BarTime", typeof(DateTime), timeOrdinal)
        {
            MappedToField = time
        };

        /// <summary>
        /// Ordinals 0 through 47 have no gaps. GetByOrdinal returns the first registered field with
        /// a given ordinal, so a new constant must not reuse a value already held by a field in
        /// AllFields.
        /// </summary>
        public const int openOrdinal = 0;
        public const int highOrdinal = 1;
        public const int lowOrdinal = 2;
        public const int closeOrdinal = 3;
        public const int volumeOrdinal = 4;
        public const int openInterestOrdinal = 5;
        public const int midpointOrdinal = 6;
        public const int averageOrdinal = 7;
        public const int defaultDoubleFieldOrdinal = 8;
        public const int lastOrdinal = 9;
        public const int tickVolumeOrdinal = 10;
        public const int bidOrdinal = 11;
        public const int askOrdinal = 12;
        public const int hassplitOrdinal = 13;
        public const int splitOrdinal = 14;
        public const int splitdirectionOrdinal = 15;
        public const int hasOpinionOrdinal = 16;
        public const int opinionOrdinal = 17;
        public const int hasDividendOrdinal = 18;
        public const int dividendOrdinal = 19;
        public const int hasEarningsOrdinal = 20;
        public const int earningsOrdinal = 21;
        public const int hasYearlyHighOrdinal = 22;
        public const int yearlyHighOrdinal = 23;
        public const int hasYearlyLowOrdinal = 24;
        public const int yearlyLowOrdinal = 25;
        public const int settlementOrdinal = 26;
        public const int hasRecogniaBearOrdinal = 27;
        public const int hasRecogniaBullOrdinal = 28;
        public const int recogniaBearOrdinal = 29;
        public const int recogniaBullOrdinal = 30;
        public const int revenueOrdinal = 31;
        public const int earningsGaplessOrdinal = 32;
        public const int revenuesGaplessOrdinal = 33;
        public const int earningsWithEstimateOrdinal = 34;
        public const int earningsEstimateOrdinal = 35;
        public const int profitLossOrdinal = 36;
        public const int percentReturnOrdinal = 37;
        public const int todayChangeOrdinal = 38;
        public const int todayChangePercentOrdinal = 39;
        public const int marketValueOrdinal = 40;
        public const int hlcAverageOrdinal = 41;
        public const int earningsValueOrdinal = 42;
        public const int dividendValueOrdinal = 43;
        public const int yearlyHighValueOrdinal = 44;
        public const int yearlyLowValueOrdinal = 45;
        public const int hasLotsOrdinal = 46;
        public const int lotsOrdinal = 47;

        /// <summary>
        /// The ordinals under the names the bar readers switch on. Median and intraday volume have
        /// no standard field yet, so they take ordinals of their own.
        /// </summary>
        public const int openField_id = openOrdinal;
        public const int highField_id = highOrdinal;
        public const int lowField_id = lowOrdinal;
        public const int closeField_id = closeOrdinal;
        public const int volumeField_id = volumeOrdinal;
        public const int openIntField_id = openInterestOrdinal;
        public const int midpointField_id = midpointOrdinal;
        public const int bidField_id = bidOrdinal;
        public const int askField_id = askOrdinal;
        public const int splitField_id = splitOrdinal;
        public const int yearlyHighField_id = yearlyHighOrdinal;
        public const int settlementField_id = settlementOrdinal;
        public const int typicalField_id = hlcAverageOrdinal;
        /// <summary>
        /// 48 and 49 directly follow lotsOrdinal (47), so a new standard ordinal has to start at 50
        /// to avoid sharing a value with these reader ids.
        /// </summary>
        public const int medianField_id = 48;
        public const int intradayVolumeField_id = 49;

        /// <summary>
        /// barDate and barTime reuse these two values, so an ordinal alone cannot tell a bar field
        /// from the field it maps to.
        /// </summary>
        public const int dateOrdinal = 1000;
        public const int timeOrdinal = 1001;

        public const int priceOrdinal = 1008;
        public const int sizeOrdinal = 1009;

        /// <summary>
        /// The special and iterator fields built with 2001–2004 are never placed in AllFields, so
        /// GetByOrdinal does not find them; among the lookups here only GetFieldByInternalName
        /// returns them.
        /// </summary>
        public const int specialDefaultOrdinal = 2001;
        public const int lastIteratorFieldOrdinal = 2002;
        public const int smallOrEqualIteratorFieldOrdinal = 2003;
        public const int headIteratorFieldOrdinal = 2004;

        /// <summary>
        /// This class does not register any field built with an ordinal from 9993 to 9999, so
        /// GetByOrdinal and the two name dictionaries return null for them.
        /// </summary>
        public const int undefinedOrdinal = 9999;
        public const int notYetDefinedOrdinal = 9998;
        public const int rateOrdinal = 9997;
        public const int barLengthOrdinal = 9996;
        public const int percentCompleteOrdinal = 9995;
        public const int fastVsFullOrdinal = 9994;
        public const int dwmaLastMinUpdateDateTime = 9993;

        /// <summary>
        /// AllFields returns this list itself, not a copy. A caller who adds to it changes what
        /// GetByOrdinal and GetByName see at once, but the dictionaries only pick the addition up
        /// on the next rebuild.
        /// </summary>
        private static List<TimeSeriesField> myTimeAndSeriesFields = new List<TimeSeriesField>();
        private static List<TimeSeriesField> mySymbolFields = new List<TimeSeriesField>();
        private static List<TimeSeriesField> myExpressionFields = new List<TimeSeriesField>();
        /// <summary>
        /// Replaced by a fresh dictionary on every rebuild. myNameToField below is created once and
        /// only written to, so a name from an earlier flex set stays mapped until another field
        /// with that name overwrites it.
        /// </summary>
        private static Dictionary<string, TimeSeriesField> myInternalNameToField = new Dictionary<string, TimeSeriesField>();
        private static Dictionary<string, TimeSeriesField> myNameToField = new Dictionary<string, TimeSeriesField>();

        /// <summary>
        /// These three sets are replaced, not changed in place, by their setters. The static
        /// constructor sees them empty, so its first rebuild maps only the standard and special
        /// fields.
        /// </summary>
        private static HashSet<TimeSeriesField> myFlexFields = new HashSet<TimeSeriesField>();
        private static HashSet<TimeSeriesField> mySpecialFlexFields = new HashSet<TimeSeriesField>();
        private static HashSet<TimeSeriesField> myCloudQuantFields = new HashSet<TimeSeriesField>();
        public static readonly TimeSeriesField open = new TimeSeriesField("Open", typeof(double), openOrdinal, true, true, true, StandardActiveFields.OPEN);
        public static readonly TimeSeriesField high = new TimeSeriesField("High", typeof(double), highOrdinal, true, true, true, StandardActiveFields.HIGH);
        public static readonly TimeSeriesField low = new TimeSeriesField("Low", typeof(double), lowOrdinal, true, true, true, StandardActiveFields.LOW);
        public static readonly TimeSeriesField close = new TimeSeriesField("Close", typeof(double), closeOrdinal, true, true, true, StandardActiveFields.LAST);
        public static readonly TimeSeriesField settlement = new TimeSeriesField("Settlement", typeof(double), settlementOrdinal, true, true, true, StandardActiveFields.NEW_SETTLE);
        public static readonly TimeSeriesField bid = new TimeSeriesField("Bid", typeof(double), bidOrdinal, true, true, true, StandardActiveFields.BID);
        public static readonly TimeSeriesField ask = new TimeSeriesField("Ask", typeof(double), askOrdinal, true, true, true, StandardActiveFields.ASK);
        /// <summary>
        /// Volume and openInterest are the only fields here built with true, false, false for the
        /// three flags; every other field that passes the three flags passes true for each.
        /// </summary>
        public static readonly TimeSeriesField volume = new TimeSeriesField("Volume", typeof(double), volumeOrdinal, true, false, false, StandardActiveFields.VOLUME);
        public static readonly TimeSeriesField openInterest = new TimeSeriesField("OpenInterest", typeof(double), openInterestOrdinal, true, false, false, StandardActiveFields.OPEN_INT);
        public static readonly TimeSeriesField midpoint = new TimeSeriesField("Midpoint", typeof(double), midpointOrdinal, true, true, true, StandardActiveFields.MIDPOINT);
        public static readonly TimeSeriesField average = new TimeSeriesField("Average", typeof(double), averageOrdinal, true, true, true);
        public static readonly TimeSeriesField defaultDoubleField = new TimeSeriesField("Default", typeof(double), defaultDoubleFieldOrdinal, true, true, true);
        /// <summary>
        /// last shares StandardActiveFields.LAST with close but keeps its own ordinal, 9 against 3.
        /// </summary>
        public static readonly TimeSeriesField last = new TimeSeriesField("Last", typeof(double), lastOrdinal, true, true, true, StandardActiveFields.LAST);
        public static readonly TimeSeriesField tvol = new TimeSeriesField("TVol", typeof(int), tickVolumeOrdinal);
        public static readonly TimeSeriesField hassplit = new TimeSeriesField("HasSplit", typeof(bool), hassplitOrdinal, false);
        public static readonly TimeSeriesField split = new TimeSeriesField("Split", typeof(string), splitOrdinal, false);
        public static readonly TimeSeriesField splitdirection = new TimeSeriesField("SplitDirection", typeof(int), splitdirectionOrdinal, false);
        public static readonly TimeSeriesField hasopinion = new TimeSeriesField("HasOpinion", typeof(bool), hasOpinionOrdinal, false);
        public static readonly TimeSeriesField opinion = new TimeSeriesField("Opinion", typeof(string), opinionOrdinal, false);
        public static readonly TimeSeriesField hasrecogniabear = new TimeSeriesField("HasRecogniaBear", typeof(bool), hasRecogniaBearOrdinal, false);
        public static readonly TimeSeriesField hasrecogniabull = new TimeSeriesField("HasRecogniaBull", typeof(bool), hasRecogniaBullOrdinal, false);
        public static readonly TimeSeriesField recogniabear = new TimeSeriesField("RecogniaBear", typeof(string), recogniaBearOrdinal, false);
        public static readonly TimeSeriesField recogniabull = new TimeSeriesField("RecogniaBull", typeof(string), recogniaBullOrdinal, false);
        public static readonly TimeSeriesField hasdividend = new TimeSeriesField("HasDividend", typeof(bool), hasDividendOrdinal, false);
        public static readonly TimeSeriesField dividend = new TimeSeriesField("Dividend", typeof(string), dividendOrdinal, false);
        /// <summary>
        /// dividendValue shares the display name "Dividend" with dividend but is not registered, so
        /// GetByName("Dividend") returns dividend.
        /// </summary>
        public static readonly TimeSeriesField dividendValue = new TimeSeriesField("Dividend", typeof(string), dividendValueOrdinal, false);
        public static readonly TimeSeriesField hasearnings = new TimeSeriesField("HasEarnings", typeof(bool), hasEarningsOrdinal, false);
        public static readonly TimeSeriesField earnings = new TimeSeriesField("Earnings", typeof(string), earningsOrdinal, false);
        public static readonly TimeSeriesField earningsValue = new TimeSeriesField("Earnings", typeof(string), earningsValueOrdinal, false);
        /// <summary>
        /// earnings and earningsGapless are both registered under the name "Earnings", and the same
        /// holds for revenue and revenueGapless below; see GetByName for how the two name lookups
        /// split them.
        /// </summary>
        public static readonly TimeSeriesField earningsGapless = new TimeSeriesField("Earnings", typeof(double), earningsGaplessOrdinal, false);
        public static readonly TimeSeriesField earningsWithEstimate = new TimeSeriesField("EarningsWithEstimate", typeof(double), earningsWithEstimateOrdinal, false);
        public static readonly TimeSeriesField earningsEstimate = new TimeSeriesField("EarningsEstimate", typeof(object), earningsEstimateOrdinal, false);
        public static readonly TimeSeriesField revenue = new TimeSeriesField("Revenue", typeof(string), revenueOrdinal, false);
        public static readonly TimeSeriesField revenueGapless = new TimeSeriesField("Revenue", typeof(double), revenuesGaplessOrdinal, false);
        public static readonly TimeSeriesField hasyearlyhigh = new TimeSeriesField("HasYearlyHigh", typeof(bool), hasYearlyHighOrdinal, false);
        public static readonly TimeSeriesField yearlyhigh = new TimeSeriesField("YearlyHigh", typeof(string), yearlyHighOrdinal, false);
        /// <summary>
        /// yearlyhighValue and yearlylowValue are not registered either, so no lookup here returns
        /// them.
        /// </summary>
        public static readonly TimeSeriesField yearlyhighValue = new TimeSeriesField("YearlyHigh", typeof(string), yearlyHighValueOrdinal, false);
        public static readonly TimeSeriesField hasyearlylow = new TimeSeriesField("HasYearlyLow", typeof(bool), hasYearlyLowOrdinal, false);
        public static readonly TimeSeriesField yearlylow = new TimeSeriesField("YearlyLow", typeof(string), yearlyLowOrdinal, false);
        public static readonly TimeSeriesField yearlylowValue = new TimeSeriesField("YearlyLow", typeof(string), yearlyLowValueOrdinal, false);
        public static readonly TimeSeriesField hlcAverage = new TimeSeriesField("HLC Average", typeof(double), hlcAverageOrdinal, true, true, true);
        public static readonly TimeSeriesField haslots = new TimeSeriesField("HasLots", typeof(bool), hasLotsOrdinal, false);
        public static readonly TimeSeriesField lots = new TimeSeriesField("Lots", typeof(string), lotsOrdinal, false);
        public static readonly TimeSeriesField profitLoss = new TimeSeriesField("ProfitLoss", typeof(double), profitLossOrdinal);
        public static readonly TimeSeriesField percentReturn = new TimeSeriesField("PercentReturn", typeof(double), percentReturnOrdinal);
        public static readonly TimeSeriesField todayChange = new TimeSeriesField("TodayChange", typeof(double), todayChangeOrdinal);
        public static readonly TimeSeriesField todayChangePercent = new TimeSeriesField("TodayChangePercent", typeof(double), todayChangePercentOrdinal);
        public static readonly TimeSeriesField marketValue = new TimeSeriesField("MarketValue", typeof(double), marketValueOrdinal);

        public static readonly TimeSeriesField date = new TimeSeriesField("Date", typeof(DateTime), dateOrdinal);
        public static readonly TimeSeriesField time = new TimeSeriesField("Time", typeof(DateTime), timeOrdinal);

        /// <summary>
        /// price and size are not added to AllFields, so GetByOrdinal(1008) and GetByOrdinal(1009)
        /// return null even though the fields exist.
        /// </summary>
        public static readonly TimeSeriesField price = new TimeSeriesField("Price", typeof(com.dallezo.jmaf.util.Price), priceOrdinal);
        public static readonly TimeSeriesField size = new TimeSeriesField("Size", typeof(int?), sizeOrdinal);

        public static readonly TimeSeriesField currencyRate = new TimeSeriesField("Rate", typeof(double?), rateOrdinal);

        /// <summary>
        /// This composite refers to open, high, low, close and midpoint. Their initializers appear
        /// earlier in the class, so the references are already set when this array is built.
        /// </summary>
        public static readonly SpecialTimeSeriesField specialDefaultField = new SpecialTimeSeriesField("Default", typeof(ShortBarData), specialDefaultOrdinal, true, null, "special_default", new TimeSeriesField[] { open, high, low, close, midpoint });
        /// <summary>
        /// The three iterator fields and specialDefaultField are written into the internal-name map
        /// after the flex and CloudQuant entries on every rebuild, so a flex field with the same
        /// internal name never displaces them.
        /// </summary>
        public static readonly TimeSeriesField lastIteratorField = new TimeSeriesField("Last Iterator", typeof(TimeSeriesIterator), lastIteratorFieldOrdinal, false, null, "last_iterator");
        public static readonly TimeSeriesField smallerOrEqualIteratorField = new TimeSeriesField("Smaller or Equal Iterator", typeof(TimeSeriesIterator), smallOrEqualIteratorFieldOrdinal, false, null, "small_equal_iterator");
        public static readonly TimeSeriesField headIteratorField = new TimeSeriesField("Head Iterator", typeof(TimeSeriesIterator), headIteratorFieldOrdinal, false, null, "head_iterator");


        public static readonly TimeSeriesField undefined = new TimeSeriesField("undefined", typeof(bool), undefinedOrdinal);
        /// <summary>
        /// Shares the display name "undefined" with undefined but differs in value type and
        /// ordinal. Neither field is registered, so no lookup here returns either one.
        /// </summary>
        public static readonly TimeSeriesField not_yet_defined = new TimeSeriesField("undefined", typeof(double), notYetDefinedOrdinal);

        public static readonly TimeSeriesField barLengthForAverage = new TimeSeriesField("bar_length", typeof(int), barLengthOrdinal, false);
        //System fields! Initialized only after Init is called
        public static TimeSeriesField percentComplete = null;
        public static TimeSeriesField fastVsFull = null;
        public static readonly TimeSeriesField dwmaLastMinimalUpdateDateTime = new TimeSeriesField("dwmaLastMinimalUpdateDateTime", typeof(DateTime), dwmaLastMinUpdateDateTime, false, null, "dwmaLastMinimalUpdateDateTime");

        /// <summary>
        /// Because AllFields is a List, overload resolution picks the sequence version of
        /// FilterOutInvisibleFields. The result is recomputed on every access, so fields added to
        /// AllFields appear on the next read.
        /// </summary>
        protected static IEnumerable<TimeSeriesField> TimeSeriesAndTickFields => FilterOutInvisibleFields(AllFields);
        /// <summary>
        /// A field appears here only if it is available as input and is neither bid nor ask.
        /// </summary>
        protected static IEnumerable<TimeSeriesField> TimeSeriesFields => FilterOutTickFields(TimeSeriesAndTickFields);

        /// <summary>
        /// Lazily yields, in order, the input-visible standard fields (bid and ask included), then
        /// barTime, then barDate, then the flex set. FlexFields is read only when enumeration
        /// reaches that point, so a set assigned in between is the one yielded.
        /// </summary>
        public static IEnumerable<TimeSeriesField> TimeSeriesAndTickAndFlexFields
        {
            get
            {
                foreach (var element in TimeSeriesAndTickFields)
                    yield return element;

                yield return barTime;
                yield return barDate;

                foreach (var element in FlexFields)
                    yield return element;
            }
        }
        /// <summary>
        /// Same as TimeSeriesFields plus barTime at the end; barDate is left out, and
        /// TimeSeriesDWMFields below does the reverse.
        /// </summary>
        public static IEnumerable<TimeSeriesField> TimeSeriesIntradayFields
        {
            get
            {
                foreach (var element in TimeSeriesFields)
                    yield return element;
                yield return barTime;
            }
        }


        public static IEnumerable<TimeSeriesField> TimeSeriesDWMFields
        {
            get
            {
                foreach (var element in TimeSeriesFields)
                    yield return element;
                yield return barDate;
            }
        }

        /// <summary>
        /// Returns a new array in input order and leaves the input untouched; an empty input gives
        /// an empty array. The array overload further down is chosen instead whenever the
        /// argument's static type is an array.
        /// </summary>
        public static TimeSeriesField[] FilterOutInvisibleFields(IEnumerable<TimeSeriesField> fields)
        {
            List<TimeSeriesField> keep = new List<TimeSeriesField>();
            foreach (TimeSeriesField field in fields)
                if (field.AvailableAsInput)
                    keep.Add(field);

            return keep.ToArray();
        }

        /// <summary>
        /// Only the bid and ask instances are dropped. Every other field, duplicates included, is
        /// copied in input order into a new array.
        /// </summary>
        public static TimeSeriesField[] FilterOutTickFields(IEnumerable<TimeSeriesField> fields)
        {
            List<TimeSeriesField> keep = new List<TimeSeriesField>();
            foreach (TimeSeriesField field in fields)
                if (field != bid && field != ask)
                    keep.Add(field);

            return keep.ToArray();
        }

        public static List<TimeSeriesField> AllFields
        {
            get { return myTimeAndSeriesFields; }
        }

        public static List<TimeSeriesField> SymbolFields
        {
            get { return mySymbolFields; }
        }

        public static List<TimeSeriesField> ExpressionFields
        {
            get { return myExpressionFields; }
        }

        /// <summary> Assign a hash set of flex fields.  This function assists in loading
        ///  flex fields from a table as at client logon from a service
        ///  message.
        /// </summary>
        public static HashSet<TimeSeriesField> FlexFields
        {
            // Returns the live set. Adding to it directly does not rebuild the internal-name map;
            // only assigning a new set does.
            get
            {
                return myFlexFields;
            }

            set
            {
                // Copies the given sequence, so later changes to the caller's collection are not
                // seen. A null value throws ArgumentNullException from the HashSet constructor
                // before any rebuild.
                myFlexFields = new HashSet<TimeSeriesField>(value);
                // The rebuild makes GetFieldByInternalName see exactly the new flex set. Display
                // names of fields dropped from the set stay in myNameToField.
                InitializeInternalNameToFieldsMap();
            }
        }

        public static HashSet<TimeSeriesField> SpecialFlexFields
        {
            get
            {
                return mySpecialFlexFields;
            }

            set
            {
                // Unlike the other two setters, this one rebuilds neither dictionary, so assigning
                // special flex fields does not make them visible to the name lookups.
                mySpecialFlexFields = new HashSet<TimeSeriesField>(value);
            }
        }
        public static HashSet<TimeSeriesField> CloudQuantFields
        {
            get
            {
                return myCloudQuantFields;
            }

            set
            {
                myCloudQuantFields = new HashSet<TimeSeriesField>(value);
                // CloudQuant entries are written after flex entries during the rebuild, so when
                // the two share an internal name or a display name, the CloudQuant field wins.
                InitializeInternalNameToFieldsMap();
            }
        }

        /// <summary>
        /// Linear scan of AllFields in registration order that returns the first match. Flex,
        /// special and system fields are not searched, and an unknown ordinal gives null.
        /// </summary>
        public static TimeSeriesField GetByOrdinal(int ordinal)
        {
            foreach (TimeSeriesField field in myTimeAndSeriesFields)
                if (field.Ordinal == ordinal)
                    return field;

            return null;

        }

        /// <summary>
        /// Case-sensitive ordinal match on Name over AllFields, returning the first hit. For
        /// "Earnings" this returns earnings, registered first. GetFieldByName keeps the last write
        /// and returns earningsGapless, unless a flex or CloudQuant field later takes that name.
        /// </summary>
        public static TimeSeriesField GetByName(string name)
        {
            foreach (TimeSeriesField field in myTimeAndSeriesFields)
                if (field.Name.Equals(name))
                    return field;

            return null;
        }

        /// <summary>
        /// Searches only the flex set and matches either the display name or the internal name.
        /// When several flex fields match, the one returned depends on HashSet enumeration order.
        /// </summary>
        public static TimeSeriesField GetByNameFlex(string name)
        {
            foreach (TimeSeriesField field in myFlexFields)
                if (field.Name.Equals(name) || field.InternalName.Equals(name))
                    return field;

            return null;
        }

        /// <summary>
        /// Builds the internal-name map from standard fields, then flex, then CloudQuant, then the
        /// four special fields. It uses indexer assignment, so a repeated key overwrites rather
        /// than throws and the later source wins each clash.
        /// </summary>
        private static void InitializeInternalNameToFieldsMap()
        {
            // A fresh dictionary drops the internal names of flex or CloudQuant fields that are no
            // longer in their sets.
            myInternalNameToField = new Dictionary<string, TimeSeriesField>();
            InitializeWith(myTimeAndSeriesFields);
            InitializeWith(myFlexFields);
            InitializeWith(myCloudQuantFields);

            myInternalNameToField[specialDefaultField.InternalName] = specialDefaultField;
            myInternalNameToField[lastIteratorField.InternalName] = lastIteratorField;
            myInternalNameToField[headIteratorField.InternalName] = headIteratorField;
            myInternalNameToField[smallerOrEqualIteratorField.InternalName] = smallerOrEqualIteratorField;
        }

        /// <summary>
        /// Writes each field into both dictionaries. If two fields in one collection share a key,
        /// the one enumerated last stays mapped.
        /// </summary>
        private static void InitializeWith(ICollection<TimeSeriesField> collection)
        {
            if (collection.Count > 0)
                foreach (var field in collection)
                {
                    myInternalNameToField[field.InternalName] = field;
                    myNameToField[field.Name] = field;
                }
        }


        /// <summary>
        /// Returns null for an unknown internal name. A null argument throws ArgumentNullException
        /// from ContainsKey.
        /// </summary>
        public static TimeSeriesField GetFieldByInternalName(string internalName)
        {
            if (!myInternalNameToField.ContainsKey(internalName))
                return null;

            return myInternalNameToField[internalName];
        }

        /// <summary>
        /// Reads the display-name dictionary, whose answer can differ from GetByName when names
        /// repeat. It returns null for an unknown name and throws ArgumentNullException for a null
        /// one.
        /// </summary>
        public static TimeSeriesField GetFieldByName(string name)
        {
            if (!myNameToField.ContainsKey(name))
                return null;

            return myNameToField[name];
        }
        /// <summary>
        /// Runs once, after every static field initializer, so every field referenced in this body
        /// is already constructed.
        /// </summary>
        static StandardFields()
        {
            barDate.MappedToField = date;
            barTime.MappedToField = time;

            // The order of these calls fixes the order of AllFields, of every enumeration built
            // from it and of first-match lookups. For example, hlcAverage follows average here
            // although its ordinal is 41.
            myTimeAndSeriesFields.Add(open);
            myTimeAndSeriesFields.Add(high);
            myTimeAndSeriesFields.Add(low);
            myTimeAndSeriesFields.Add(close);
            myTimeAndSeriesFields.Add(settlement);
            myTimeAndSeriesFields.Add(bid);
            myTimeAndSeriesFields.Add(ask);
            myTimeAndSeriesFields.Add(volume);
            myTimeAndSeriesFields.Add(openInterest);
            myTimeAndSeriesFields.Add(midpoint);
            myTimeAndSeriesFields.Add(average);
            myTimeAndSeriesFields.Add(hlcAverage);
            myTimeAndSeriesFields.Add(defaultDoubleField);
            myTimeAndSeriesFields.Add(last);
            myTimeAndSeriesFields.Add(tvol);
            myTimeAndSeriesFields.Add(hassplit);
            myTimeAndSeriesFields.Add(split);
            myTimeAndSeriesFields.Add(splitdirection);
            myTimeAndSeriesFields.Add(hasopinion);
            myTimeAndSeriesFields.Add(opinion);
            myTimeAndSeriesFields.Add(hasrecogniabear);
            myTimeAndSeriesFields.Add(hasrecogniabull);
            myTimeAndSeriesFields.Add(recogniabear);
            myTimeAndSeriesFields.Add(recogniabull);
            myTimeAndSeriesFields.Add(hasdividend);
            myTimeAndSeriesFields.Add(dividend);
            myTimeAndSeriesFields.Add(hasearnings);
            myTimeAndSeriesFields.Add(earnings);
            myTimeAndSeriesFields.Add(earningsGapless);
            myTimeAndSeriesFields.Add(earningsWithEstimate);
            myTimeAndSeriesFields.Add(earningsEstimate);
            myTimeAndSeriesFields.Add(revenue);
            myTimeAndSeriesFields.Add(revenueGapless);
            myTimeAndSeriesFields.Add(hasyearlyhigh);
            myTimeAndSeriesFields.Add(yearlyhigh);
            myTimeAndSeriesFields.Add(hasyearlylow);
            myTimeAndSeriesFields.Add(yearlylow);
            myTimeAndSeriesFields.Add(profitLoss);
            myTimeAndSeriesFields.Add(percentReturn);
            myTimeAndSeriesFields.Add(todayChange);
            myTimeAndSeriesFields.Add(todayChangePercent);
            myTimeAndSeriesFields.Add(marketValue);
            myTimeAndSeriesFields.Add(date);
            myTimeAndSeriesFields.Add(time);

            myTimeAndSeriesFields.Add(haslots);
            myTimeAndSeriesFields.Add(lots);

            mySymbolFields.Add(open);
            mySymbolFields.Add(high);
            mySymbolFields.Add(low);
            mySymbolFields.Add(close);
            mySymbolFields.Add(volume);
            mySymbolFields.Add(midpoint);
            mySymbolFields.Add(bid);
            mySymbolFields.Add(ask);

            myExpressionFields.Add(open);
            myExpressionFields.Add(high);
            myExpressionFields.Add(low);
            myExpressionFields.Add(close);

            // Must come after the lists are filled, because the map is built from
            // myTimeAndSeriesFields. Without this call, GetFieldByInternalName and GetFieldByName
            // return null for every name until a flex or CloudQuant set is assigned.
            InitializeInternalNameToFieldsMap();
        }

        /// <summary>
        /// Builds new percentComplete and fastVsFull instances on every call, so a caller still
        /// holding the earlier instance keeps an object that no longer matches the static field.
        /// Neither field is added to AllFields or to the dictionaries.
        /// </summary>
        public static void Init(Dictionary<string, string> props)
        {
            percentComplete = new TimeSeriesField(
                "truepercentcomplete",
                typeof(double),
                percentCompleteOrdinal,
                false,
                StandardActiveFields.GetActiveFieldForName("True Percent Complete"),
                "truepercentcomplete"
                );
            fastVsFull = new TimeSeriesField(
                "fastVsFull",
                typeof(int?),
                fastVsFullOrdinal,
                false,
                StandardActiveFields.GetActiveFieldForName("Ensemble Member Fast vs Full"),
                "fastVsFull"
                );
        }

        /// <summary>
        /// Array overload with the same behaviour as the sequence version; the compiler prefers it
        /// for array arguments.
        /// </summary>
        public static TimeSeriesField[] FilterOutInvisibleFields(TimeSeriesField[] fields)
        {
            List<TimeSeriesField> keep = new List<TimeSeriesField>();
            foreach (TimeSeriesField field in fields)
                if (field.AvailableAsInput)
                    keep.Add(field);

            return keep.ToArray();
        }

        /// <summary>
        /// Array counterpart of the sequence version: it drops only bid and ask and returns a new
        /// array.
        /// </summary>
        public static TimeSeriesField[] FilterOutTickFields(TimeSeriesField[] fields)
        {
            List<TimeSeriesField> keep = new List<TimeSeriesField>();
            foreach (TimeSeriesField field in fields)
                if (field != bid && field != ask)
                    keep.Add(field);

            return keep.ToArray();
        }

        /// <summary>
        /// Initialized after midpoint, hlcAverage and average because it appears later in the
        /// class. Its order is the order in which FilterAddAverageFields inserts them.
        /// </summary>
        private static readonly TimeSeriesField[] ourAverageFields = new TimeSeriesField[] {
                  midpoint, hlcAverage, average};

        /// <summary>
        /// Returns the shared array itself, so writing into it changes what FilterAddAverageFields
        /// inserts.
        /// </summary>
        public static TimeSeriesField[] AverageFields
        {
            get
            {
                return ourAverageFields;
            }
        }

        /// <summary>
        /// Adds each of midpoint, hlcAverage and average that is missing, just before volume when
        /// volume is at index 1 or later. With [open, high, low, close, volume], volume is at 4:
        /// midpoint goes to 4, hlcAverage to 5 and average to 6, giving [open, high, low, close,
        /// midpoint, hlcAverage, average, volume].
        /// </summary>
        public static TimeSeriesField[] FilterAddAverageFields(TimeSeriesField[] fields)
        {
            // Copying into a new list leaves the caller's array unchanged. A null array throws
            // ArgumentNullException here.
            List<TimeSeriesField> ans = new List<TimeSeriesField>(fields);
            foreach (TimeSeriesField field in ourAverageFields)
            {
                // Fields already present are skipped, so running the result through again leaves
                // it unchanged.
                if (!ans.Contains(field))
                {
                    // Volume's index is looked up again on each pass because every earlier
                    // insertion shifts it one place to the right.
                    int ix = ans.IndexOf(volume);
                    // When volume is first, as in [volume, close], the missing fields are
                    // appended, giving [volume, close, midpoint, hlcAverage, average]. When volume
                    // is absent, IndexOf returns -1 and they are appended as well.
                    if (ix > 0)
                        ans.Insert(ix, field);
                    else
                        ans.Add(field);
                }
            }

            return ans.ToArray();
        }

        /// <summary>
        /// Compares two TimeSeriesFields for sorting.
        /// </summary>
        public class TimeSeriesComparator : IComparer<TimeSeriesField>
        {
            /// <summary>
            /// Compares two time series for sorting.
            /// </summary>
            /// <param name="ts1"> The first TimeSeriesField.
            /// </param>
            /// <param name="ts2"> The second TimeSeriesField.
            /// </param>
            /// <returns> An integer indicating sort order.
            /// </returns>
            public virtual int Compare(TimeSeriesField ts1, TimeSeriesField ts2)
            {
                return ts1.Name.CompareTo(ts2.ToString());
            }
        }
    }
    //  End StandardFields
}
//namespace com.dallezo.jmaf.charts
