/*
 * Keeps a process-wide cache of preprocessed expression code, keyed by upper-cased expression and
 * matched by aggregation and end date. Each entry carries a reference count, and the last error
 * message is kept per expression/aggregation pair. SetCode appends an entry with count 1 and
 * overwrites the error. GetCode finds an entry whose end date is at or after the requested one,
 * increments its count and returns its code. DecrementRefCount removes an entry from its list once
 * the count drops below 1. Both dictionaries are static, and every public read and write runs
 * under the padlock that also guards singleton creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche.Utility
{
    public class ExpPreprocessorCache
    {
        public class PreprocItem
        {
            public string myExpression;
            public string myAggregation;
            public DateTime myEndDate;
            public string myValue;
            /// <summary>
            /// Starts at 1 in the constructor, is raised by each GetCode hit and is lowered by
            /// DecrementRefCount.
            /// </summary>
            public long myRefCount;

            public PreprocItem(string exspression, string aggregation, DateTime endDate, string preprocCode)
            {
                myExpression = exspression;
                myAggregation = aggregation;
                myEndDate = endDate;
                myValue = preprocCode;
                myRefCount = 1;
            }
        }

        private static ExpPreprocessorCache instance = null;
        private static readonly object padlock = new object();
        private ExpPreprocessorCache()
        {
        }

        public static ExpPreprocessorCache Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new ExpPreprocessorCache();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Entries for different aggregations and end dates share one list per upper-cased
        /// expression. SetCode appends without looking for an equal entry, so equal entries can
        /// coexist and lookups return the first one.
        /// </summary>
        static Dictionary<string, List<PreprocItem>> ourPreprocCodeByExpression = new Dictionary<string, List<PreprocItem>>();
        static Dictionary<string, string> myErrorMessages = new Dictionary<string, string>();

        /// <summary>
        /// A null expression becomes empty, so a null expression with aggregation D gives the key
        /// "|D".
        /// </summary>
        public string GetExpAggKey(string expression, string aggregation)
        {
            return string.Format("{0}|{1}",                                
                expression ?? string.Empty,
                aggregation);                
        }
        public void DecrementRefCount(string expression, string aggregation, DateTime endDate)
        {
            lock (padlock)
            {
                // The expression is upper-cased because entries are stored under upper-cased keys.
                // Aggregation and end date must match exactly here, unlike the near-date lookup
                // used by GetCode.
                var itemExact = FindPreprocItemExact(expression.ToUpperInvariant(), aggregation, endDate);
                if (itemExact != null)
                {
                    itemExact.myRefCount--;
                    if (itemExact.myRefCount < 1)
                    {
                        // Only the entry leaves its list; the expression key stays in the
                        // dictionary, possibly with an empty list.
                        ourPreprocCodeByExpression[itemExact.myExpression].Remove(itemExact);
                    }
                }
            }
        }

        private PreprocItem FindPreprocItemExact(string expression, string aggregation, DateTime endDate)
        {
            if (!ourPreprocCodeByExpression.ContainsKey(expression))
            {
                return null;
            }

            return ourPreprocCodeByExpression[expression.ToUpperInvariant()].Where(it => string.Equals(it.myAggregation, aggregation) && it.myEndDate== endDate).FirstOrDefault();
        }

        private PreprocItem FindPreprocIteminCloseToDate(string expression, string aggregation, DateTime endDate)
        {
            if (!ourPreprocCodeByExpression.ContainsKey(expression))
            {
                return null;
            }

            var potentialMatches = ourPreprocCodeByExpression[expression].Where(it => string.Equals(it.myAggregation, aggregation)).ToList();
            // For aggregations starting with S, a cached end of 12:00:00 matches a request for
            // 11:50:00 (600 seconds later) but not one for 11:40:00 (1200 seconds). Other
            // aggregations accept any cached end date at or after the request.
            if (aggregation.StartsWith("S"))
            {
                // for seconds: cached end date within 1000 seconds at or after the requested one
                potentialMatches = potentialMatches.Where(item =>
                {
                    var diff = item.myEndDate - endDate;
                    if (diff.TotalSeconds >= 0 && diff.TotalSeconds < 1000)
                    {
                        return true;
                    }
                    return false;
                }).ToList();
            }
            else // in range of timestamps
            {
                potentialMatches = potentialMatches.Where(item =>
                {
                    var diff = item.myEndDate - endDate;
                    if (diff.TotalSeconds >= 0)
                    {
                        return true;
                    }
                    return false;
                }).ToList();
            }
            // The first match in insertion order wins, not the one with the nearest date.
            return potentialMatches.FirstOrDefault();
        }

        public string GetCode(string expression, string aggregation, DateTime endDate, out string errorMessage, out DateTime preprocEndDate)
        {
            lock (padlock)
            {
                var expUp = expression.ToUpperInvariant();
                preprocEndDate = DateTime.MinValue;

                // retrieve error message                
                string expAggKey = GetExpAggKey(expUp, aggregation);
                // The error message is returned even on a cache miss; it stays null if SetCode
                // never ran for this pair.
                myErrorMessages.TryGetValue(expAggKey, out errorMessage);

                var item = FindPreprocIteminCloseToDate(expUp, aggregation, endDate);
                if (item != null)
                {
                    preprocEndDate = item.myEndDate;
                    item.myRefCount++;
                    return item.myValue;
                }
                // On a miss preprocEndDate stays DateTime.MinValue and the reference count is
                // untouched.
                return null;
            }
        }
        public void SetCode(string expression, string aggregation, DateTime endDate, string errorMessage, string preprocCode)
        {
            lock (padlock)
            {
                var expUp = expression.ToUpperInvariant();

                var item = new PreprocItem(expUp, aggregation, endDate, preprocCode);
                if (!ourPreprocCodeByExpression.ContainsKey(item.myExpression))
                {
                    ourPreprocCodeByExpression.Add(item.myExpression, new List<PreprocItem>());
                }
                ourPreprocCodeByExpression[item.myExpression].Add(item);

                string expAggKey = GetExpAggKey(expUp, aggregation);
                // The latest SetCode for a pair replaces its message, even when the new message is
                // null or empty.
                if (!myErrorMessages.ContainsKey(expAggKey))
                {
                    myErrorMessages.Add(expAggKey, errorMessage);
                }
                else
                {
                    myErrorMessages[expAggKey] = errorMessage;
                }
            }
        }
    }
}
