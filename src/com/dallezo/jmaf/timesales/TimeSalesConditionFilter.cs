using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.timesales
{
    /// <summary>
    /// Class representing filter for time sales conditions.
    /// Conditions are in format: "|HIGH|LOW|INSIDE|OUTSIDE|CROSS|"
    ///
    ///This filter accepts:
    ///  filterValue     - list of condition , but you don't need '|' in it.
    ///  filterType      - OR/NOT/AND,
    ///                    if NOT - any time sales that does NOT HAVE any condition from the list
    ///                    if AND - all time sales that have all conditions from the list
    ///                    if OR - all time sales that have at least one condition from the list
    /// </summary>
    public class TimeSalesConditionFilter : ITimeSalesFilter
    {
        /// <summary>
        /// Private structure for holding condition filter values
        /// </summary>
        private List<String> filterValues = new List<String>();

        /// <summary>
        /// Private variable for holding condition type.
        /// </summary>
        private ConditionType conditionType = ConditionType.OR;

        /// <summary>
        /// Setter for single condition value. Adds a condition value to collection of condition values for filtering
        /// </summary>
        public String FilterValue
        {
            set
            {
                // Appends rather than replaces, so duplicates and nulls are kept; a null entry
                // makes the later Contains call throw.
                filterValues.Add(value);
            }
        }
        /// <summary>
        /// Method for reseting condition collection with given values
        /// </summary>
        /// <param name="filterValue">Condition values</param>
        /// <param name="filterType">Condition type</param>
        public void SetFilterValues(List<String> filterValue, ConditionType filterType)
        {
            // Clear before AddRange so the call replaces the list; passing null throws only after
            // the old values are already gone.
            filterValues.Clear();
            filterValues.AddRange(filterValue);
            conditionType = filterType;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public TimeSalesConditionFilter()
        {
            
        }

        /// <summary>
        /// a list of available ConditionTypes.
        /// </summary>
        public static ConditionType[] availableConditionTypes =
			{
				ConditionType.OR,
				ConditionType.AND,
				ConditionType.NOT
			};

        /// <summary>
        /// ConditionType
        /// This enumeration is used to define how the given conditions
        /// should be handled. AND and OR indicate that all/any of the given condition(s) should
        /// be found in the data.  NOT indicates that the given condition(s) must not be present.
        /// </summary>
        public class ConditionType
        {
            /// <summary>
            /// Instances are compared by reference, so these three must stay the only ones; the
            /// fields are not readonly and could be reassigned.
            /// </summary>
            public static ConditionType OR = new ConditionType("OR");
            public static ConditionType AND = new ConditionType("AND");
            public static ConditionType NOT = new ConditionType("NOT");

            private readonly String myName;

            private ConditionType(String name)
            {
                myName = name;
            }

            public override String ToString()
            {
                return myName;
            }

            /// <summary>
            /// Parse the given text to determine the ConditionType.
            /// If exact match not found, assume AND.
            /// </summary>
            /// <param name="val">text to parse into a ConditionType</param>
            /// <returns>appropriate Condition Type</returns>
            public static ConditionType Parse(String val)
            {
                // Throws on null input; after trimming and upper-casing, " or " parses as OR.
                String normVal = val.Trim().ToUpperInvariant();

                if (normVal == OR.ToString())
                {
                    return OR;
                }
                else if (normVal == AND.ToString())
                {
                    return AND;
                }
                else if (normVal == NOT.ToString())
                {
                    return NOT;
                }

                // Any unrecognised or blank text falls back to AND, which is the strictest match
                // rule.
                return AND;
            }

        }

        /// <summary>
        /// Check if a given Time Sales Record passes this filter criteria.
        /// </summary>
        /// <param name="timeSalesInfo">the object to Check</param>
        /// <returns>true if the rpt passes the filter criteria</returns>
        public bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
        {
            //if filterValue is empty -> don't filter anything and return true
            if (filterValues.Count == 0)
            {
                // An empty filter list passes every record, whatever the condition type.
                return true;
            }

            //Condition type can be OR or NOT or,
            // in case it is not recognized or left blank will be AND
            bool isOR = (conditionType == ConditionType.OR);

            //Here we get actual value for condition from TimeSales Object
            string qualifierCondition = timeSalesInfo.QualifierCondition;   

            // Under OR and AND, a record with no conditions can never match, so it is rejected
            // early; this also keeps Contains off a null string.
            bool isConditionEmpty = (conditionType != ConditionType.NOT && String.IsNullOrEmpty(qualifierCondition));
            // Under NOT an empty string still passes, since it holds no listed condition, but null
            // is rejected.
            bool isNotConditionNull = (conditionType == ConditionType.NOT && qualifierCondition == null);
            if (isConditionEmpty || isNotConditionNull)
            {
                return false;
            }
            
            // Each filter is wrapped in pipes so only whole codes match; for example "LOW" matches
            // "|HIGH|LOW|" but not "|LOWER|". The stored string must therefore begin and end with
            // '|'.
            foreach(string filter in filterValues)
            {
                //use simple loop to check that conditions are met. Filter private variable is a list of conditions comming from config.
                //With help of a simlpe loops just go trighout all ocnditions needed and filter out.
                if (isOR)
                {
                    //in case we need OR and one of the conditions exist - immediately return
                    if (qualifierCondition.Contains("|" + filter + "|"))
                    {
                        return true;
                    }

                }
                else if (conditionType == ConditionType.AND)
                {
                    //in case we need AND and one of the conditions not exist - immediately return false
                    if (!qualifierCondition.Contains("|" + filter + "|"))
                    {
                        return false;
                    }
                }
                else if ((conditionType == ConditionType.NOT) && (qualifierCondition.Contains("|" + filter + "|")))
                {
                    //in case we need NOT and one of the conditions exist - immediately return false
                    return false;
                }
            }

            // Reaching here means OR found no match, so false, while AND or NOT found no
            // violation, so true.
            return !isOR;
        }
    }
}
