/*
 * Computes derived field values for a symbol on demand from other fields held in its ActiveRecord:
 * changes and percent changes against period prices, market cap, PEG ratio, and ratios of a
 * reference price to estimate or sales fields. The static constructor resolves source fields by
 * name and builds the provided-field lists and the derived-to-source map; the instance constructor
 * may then replace the two shared reference-price fields. ReadIntField and ReadDoubleField filter
 * by field type and delegate to ReadField, which calls CalculateField and records each result per
 * symbol for HasValue. Dispose drops that per-symbol store.
 */
namespace com.dallezo.livecharts
{
    using System;
    using System.Collections.Generic;
    using com.dallezo.jmaf.util;
    using com.dallezo.jmaf.tuple;

    //================================================================================
    /// <summary>
    /// implementation of the AdditionalRecordFieldValuesProvider interface for providing
    /// fields which depend in some way on other fields in the record.  
    /// 
    /// an AdditionalRecordFieldValuesProvider (hereinafter ARFVP) 
    /// is especially useful because the engine which is normally 
    /// providing field values to the ActiveRecord or QuotePage object
    /// can't actually access data in the records of any pages.
    /// </summary>
    //================================================================================
    public class DependentDataProvider : AdditionalRecordFieldValuesProvider, IDisposable
    {
        /* ----------------------------------------
        ** Member Variables
        ** ----------------------------------------
        */
        /// <summary>
        /// Just hold plain data, we don't want to keep references
        /// to the rest of the object graph around.
        /// </summary>
        private Dictionary<String, Dictionary<ActiveField, Object>>
            myValues = new Dictionary<string, Dictionary<ActiveField, Object>>();
        /// <summary>
        /// Selects which static list AllProvidedFields returns; it is only ever assigned false
        /// here, so the longer V1 list is the one reported.
        /// </summary>
        private bool myIsHistoricalFieldsV2 = false;

        /// <summary>
        /// Source fields resolved by name in the static constructor; CalculateField guards each
        /// with a null check, so when a lookup yields null the matching branch is skipped and the
        /// request falls through to later checks.
        /// </summary>
        public static readonly ActiveField MonthEndPriceField;
        public static readonly ActiveField YearEndPriceField;
        public static readonly ActiveField QtrEndPriceField;
        public static readonly ActiveField Month1PriceField;
        public static readonly ActiveField Month3PriceField;
        public static readonly ActiveField Month6PriceField;
        public static readonly ActiveField SharesOutTotalCommonField;
        public static readonly ActiveField PEGFactorField;
        public static readonly ActiveField SalesPerShareTTMField;

        /// <summary>
        /// Sources for the forward EPS estimate ratios; each is the value stored against one
        /// MEAN_EPS_EST_FWD_* key in myDependentFieldMapping, and CalculateField divides the second
        /// reference price by it.
        /// </summary>
        public static readonly ActiveField MeanEPSEstimateCQTRField;
        public static readonly ActiveField MeanEPSEstimateNQTRField;
        public static readonly ActiveField MeanEPSEstimateN2QTRField;
        public static readonly ActiveField MeanEPSEstimateCFYField;
        public static readonly ActiveField MeanEPSEstimateNFYField;
        public static readonly ActiveField MeanEPSEstimateN2FYField;

        /// <summary>
        /// Map of source AF to dependent upon AF(s)
        /// </summary>
        private static readonly IDictionary<ActiveField, ActiveField> myDependentFieldMapping;

        /// <summary>
        /// Runs once before first use of the type; the map must exist before the entries added at
        /// the end, and the two reference fields set here are defaults that every instance
        /// constructor may overwrite.
        /// </summary>
        static DependentDataProvider() {
            MonthEndPriceField = StandardActiveFields.GetActiveFieldForName("PRD_MonthEndPrice");
            YearEndPriceField = StandardActiveFields.GetActiveFieldForName("PRD_YearEndPrice");
            QtrEndPriceField = StandardActiveFields.GetActiveFieldForName("PRD_QtrEndPrice");
            Month1PriceField = StandardActiveFields.GetActiveFieldForName("PRD_Month1Price");
            Month3PriceField = StandardActiveFields.GetActiveFieldForName("PRD_Month3Price");
            Month6PriceField = StandardActiveFields.GetActiveFieldForName("PRD_Month6Price");

            SharesOutTotalCommonField = StandardActiveFields.GetActiveFieldForName("SharesOutTotalCommon");
            PEGFactorField = StandardActiveFields.GetActiveFieldForName("PegFactor");
            SalesPerShareTTMField = StandardActiveFields.GetActiveFieldForName("SalesPerShareTTM");

            MeanEPSEstimateCQTRField = StandardActiveFields.GetActiveFieldForName("MeanEPSEstimateCQTR");
            MeanEPSEstimateNQTRField = StandardActiveFields.GetActiveFieldForName("MeanEPSEstimateNQTR");
            MeanEPSEstimateN2QTRField = StandardActiveFields.GetActiveFieldForName("MeanEPSEstimateN2QTR");
            MeanEPSEstimateCFYField = StandardActiveFields.GetActiveFieldForName("EPSCFy");
            MeanEPSEstimateNFYField = StandardActiveFields.GetActiveFieldForName("EPSNxFy");
            MeanEPSEstimateN2FYField = StandardActiveFields.GetActiveFieldForName("EPSN2Fy");

            myDependentFieldMapping = new Dictionary<ActiveField, ActiveField>();

            // Seventeen fields: the nine of the V2 list plus eight period change and percent
            // change fields.
            myProvidedActiveFieldsV1 = new ActiveField[] {
                                                   StandardActiveFields.PRICE_TO_SALES,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_CQTR,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_NQTR,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_N2QTR,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_CFY,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_NFY,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_N2FY,
                                                   StandardActiveFields.MARKET_CAP_TOTALCOMMON,
                                                   StandardActiveFields.PEG_RATIO,
                                                   StandardActiveFields.MTD_CHANGE,
                                                   StandardActiveFields.QTD_CHANGE,
                                                   StandardActiveFields.YTD_CHANGE,
                                                   StandardActiveFields.FM1_CHANGE,
                                                   StandardActiveFields.FM3_CHANGE,
                                                   StandardActiveFields.FM6_CHANGE,
                                                   StandardActiveFields.MTD_PERCENT_CHANGE,
                                                   StandardActiveFields.YTD_PERCENT_CHANGE
                        };
            // Nine fields, the same first nine as V1, with none of the change or percent change
            // fields.
            myProvidedActiveFieldsV2 = new ActiveField[] {
                                                   StandardActiveFields.PRICE_TO_SALES,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_CQTR,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_NQTR,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_N2QTR,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_CFY,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_NFY,
                                                   StandardActiveFields.MEAN_EPS_EST_FWD_N2FY,
                                                   StandardActiveFields.MARKET_CAP_TOTALCOMMON,
                                                   StandardActiveFields.PEG_RATIO,
                        };
            // Static defaults for the price read in every calculation (myReferentField1) and the
            // price that the mapped ratios divide by their source field (myReferentField2).
            myReferentField1 = StandardActiveFields.RECENT;
            myReferentField2 = StandardActiveFields.PREV_SETTLE;

            // Seven keys in total, each mapped to a single source: PRICE_TO_SALES divides the
            // second reference price by sales per share, and each EPS estimate key divides it by
            // the matching mean estimate; market cap, PEG and the change fields are computed
            // separately and have no entry.
            myDependentFieldMapping[StandardActiveFields.PRICE_TO_SALES] = SalesPerShareTTMField;

            myDependentFieldMapping[StandardActiveFields.MEAN_EPS_EST_FWD_CQTR]
                = MeanEPSEstimateCQTRField;
            myDependentFieldMapping[StandardActiveFields.MEAN_EPS_EST_FWD_NQTR]
                = MeanEPSEstimateNQTRField;
            myDependentFieldMapping[StandardActiveFields.MEAN_EPS_EST_FWD_N2QTR]
                = MeanEPSEstimateN2QTRField;
            myDependentFieldMapping[StandardActiveFields.MEAN_EPS_EST_FWD_CFY]
                = MeanEPSEstimateCFYField;
            myDependentFieldMapping[StandardActiveFields.MEAN_EPS_EST_FWD_NFY]
                = MeanEPSEstimateNFYField;
            myDependentFieldMapping[StandardActiveFields.MEAN_EPS_EST_FWD_N2FY]
                = MeanEPSEstimateN2FYField;

        }

        /// <summary>
        /// Determine whether a given ActiveField has any dependent fields
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool HasDependentFields(ActiveField field) {
            // True for exactly the seven mapped keys; a key whose source lookup yielded null still
            // counts.
            return myDependentFieldMapping.ContainsKey(field);
        }

        /// <summary>
        /// Get the set of AFs conditionally provided by this provider under given conditions
        /// </summary>
        /// <param name="field"> the AF returned by this method should be affected by ReadField() </param>
        /// <returns> the complete set of dependent ActiveFields, empty set if there are none </returns>
        public static HashSet<ActiveField> GetDependentFieldsFor(ActiveField field) {
            // Returns a new set on each call, holding zero or one field since each key maps to a
            // single source; changing it does not affect the map.
            var results = new HashSet<ActiveField>();
            if (myDependentFieldMapping.ContainsKey(field)) {
                results.Add(myDependentFieldMapping[field]);
            }
            return results;
        }

        //----------------------------------------
        /// <summary>
        /// Perform any initializations here.  
        /// </summary>
        //----------------------------------------
        public DependentDataProvider(Dictionary<string, string> properties)
        {
            myIsHistoricalFieldsV2 = false;

            // These writes replace the static referents shared by every instance, so the latest
            // construction decides the prices all providers use; a null lookup keeps the previous
            // value, initially RECENT and PREV_SETTLE from the static constructor.
            ActiveField recentField = StandardActiveFields.GetActiveFieldForName(
                "Recent");
            if (recentField != null) {
                myReferentField1 = recentField;
            }
            ActiveField prevPriceField = StandardActiveFields.GetActiveFieldForName("PrevPrice");
            if (prevPriceField != null) {
                myReferentField2 = prevPriceField;
            }
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Return an int value for the given field for the given symbol 
        /// </summary>
        /// <returns>
        /// value for the field / undefinedInt if not available in source 
        /// </returns>
        public virtual int ReadIntField(String symbol, ActiveField field,
                                        ActiveRecordListener activeRecordListener,
                                        bool touchLastAccessedTimes, bool isSnapshot)
        {
            // Only fields typed int? are computed; any other field, or a null result such as no
            // record or an unhandled field, gives Price.undefinedInt.
            if (field.Type == typeof(int?))
            {
                Object res = ReadField(symbol, field,
                                              activeRecordListener,
                                              touchLastAccessedTimes, isSnapshot);
                if (res != null)
                {
                    return (int)res;
                }
            }
            return Price.undefinedInt;
        }

        //========================================
        /// <summary>
        /// Return a double value for the given field for the given symbol 
        /// </summary>
        /// <returns>
        /// value for the field / undefined if not available in source 
        /// </returns>
        public virtual double ReadDoubleField(String symbol, ActiveField field,
                                              ActiveRecordListener activeRecordListener,
                                              bool touchLastAccessedTimes, bool isSnapshot)
        {
            // Mirrors ReadIntField for double? fields; CalculateField returns boxed doubles, so a
            // double? field computed as 105 - 100 comes back as 5, a stored Price.undefined passes
            // through unchanged, and a null result gives Price.undefined.
            if (field.Type == typeof(double?))
            {
                Object res = ReadField(symbol, field,
                                              activeRecordListener,
                                              touchLastAccessedTimes, isSnapshot);
                if (res != null)
                {
                    return (double)res;
                }
            }
            return Price.undefined;
        }


        //========================================
        /// <summary>
        /// Return the object for the given field for the given symbol 
        /// </summary>
        /// <returns>
        /// object for the field / null if not available in source 
        /// </returns>
        //========================================
        public virtual Object ReadField(String symbol, ActiveField field,
                                        ActiveRecordListener activeRecordListener,
                                        bool touchLastAccessedTimes, bool isSnapshot)
        {
            // The per-symbol entry is created on first request even when no record is supplied; it
            // gains field entries only when a record is present.
            Dictionary<ActiveField, Object> symbolValues = myValues.ContainsKey(symbol) ? myValues[symbol] : null;
            if (symbolValues == null)
            {
                symbolValues = new Dictionary<ActiveField, object>();
                myValues[symbol] = symbolValues;
            }

            Object retVal = null;

            // The listener must be an ActiveRecord or null; a listener of another type makes this
            // explicit cast throw InvalidCastException.
            ActiveRecord record = (ActiveRecord)activeRecordListener;
            if (record != null)
            {
                // Every call recalculates from the live record rather than reading the stored
                // value, which exists only for HasValue; a null result for an unhandled field is
                // stored too.
                retVal = CalculateField(field, record);
                symbolValues[field] = retVal;
            }
            return retVal;
        }//------------------------------------------------------------


        /// <summary>
        /// Tests the requested field against each derived field in turn and returns a boxed double,
        /// or null when the field matches none of them and is not a mapped key. Each branch reads a
        /// source field and a reference price from the record and yields Price.undefined if either
        /// value is undefined.
        /// </summary>
        private Object CalculateField(ActiveField field, ActiveRecord record)
        {
            // Absolute change against MonthEndPriceField, e.g. recent 105 and base 100 give 5; the
            // next five branches do the same against QtrEndPriceField, YearEndPriceField and the
            // 1, 3 and 6 month price fields.
            if (field == StandardActiveFields.MTD_CHANGE && MonthEndPriceField != null)
            {
                double prevClose = record.ReadDoubleField(MonthEndPriceField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(prevClose) && Price.IsDefined(recent)) ?
                            recent - prevClose : Price.undefined;
            }
            if (field == StandardActiveFields.QTD_CHANGE && QtrEndPriceField != null)
            {
                double prevClose = record.ReadDoubleField(QtrEndPriceField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(prevClose) && Price.IsDefined(recent)) ?
                            recent - prevClose : Price.undefined;
            }
            if (field == StandardActiveFields.YTD_CHANGE && YearEndPriceField != null)
            {
                double prevClose = record.ReadDoubleField(YearEndPriceField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(prevClose) && Price.IsDefined(recent)) ?
                            recent - prevClose : Price.undefined;
            }
            if (field == StandardActiveFields.FM1_CHANGE && Month1PriceField != null)
            {
                double prevClose = record.ReadDoubleField(Month1PriceField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(prevClose) && Price.IsDefined(recent)) ?
                            recent - prevClose : Price.undefined;
            }
            if (field == StandardActiveFields.FM3_CHANGE && Month3PriceField != null)
            {
                double prevClose = record.ReadDoubleField(Month3PriceField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(prevClose) && Price.IsDefined(recent)) ?
                            recent - prevClose : Price.undefined;
            }
            if (field == StandardActiveFields.FM6_CHANGE && Month6PriceField != null)
            {
                double prevClose = record.ReadDoubleField(Month6PriceField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(prevClose) && Price.IsDefined(recent)) ?
                            recent - prevClose : Price.undefined;
            }
            // Returns a fraction, not a scaled percentage: recent 105 over base 100 gives 1.05 - 1
            // = 0.05. A zero base is rejected before dividing and yields Price.undefined.
            if (field == StandardActiveFields.MTD_PERCENT_CHANGE && MonthEndPriceField != null)
            {
                double prevClose = record.ReadDoubleField(MonthEndPriceField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(prevClose) && prevClose != 0 && Price.IsDefined(recent)) ?
                            ((recent / prevClose) - 1) : Price.undefined;
            }
            // Same fraction against YearEndPriceField, e.g. recent 90 over base 120 gives 0.75 - 1
            // = -0.25; a zero base gives Price.undefined.
            if (field == StandardActiveFields.YTD_PERCENT_CHANGE && YearEndPriceField != null)
            {
                double prevClose = record.ReadDoubleField(YearEndPriceField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(prevClose) && prevClose != 0 && Price.IsDefined(recent)) ?
                            ((recent / prevClose) - 1) : Price.undefined;
            }
            // Multiplies the reference price by the shares value and by 1000000, e.g. recent 20
            // and 3 give 60000000; there is no check on zero or sign, so a zero shares value
            // yields 0.
            if (field == StandardActiveFields.MARKET_CAP_TOTALCOMMON && SharesOutTotalCommonField != null)
            {
                double secQuantity = record.ReadDoubleField(SharesOutTotalCommonField);
                double recent = record.ReadDoubleField(myReferentField1);
                return (Price.IsDefined(secQuantity)
                        && Price.IsDefined(recent)) ?
                            (((recent * secQuantity) * 1000000)) : Price.undefined;
            }
            // Multiplies the reference price by the PEG factor, e.g. 10 and 0.5 give 5; a negative
            // product such as 10 times -0.2 = -2 is replaced by Price.undefined, while zero is
            // kept.
            if (field == StandardActiveFields.PEG_RATIO && PEGFactorField != null)
            {
                double pegFactor = record.ReadDoubleField(PEGFactorField);
                double recent = record.ReadDoubleField(myReferentField1);
                double retVal = (Price.IsDefined(pegFactor)
                            &&
                            Price.IsDefined(recent)) ?
                            (recent * pegFactor) : Price.undefined;
                return (Price.IsDefined(retVal) && retVal < 0) ?
                    Price.undefined : retVal;
            }
            // Mapped ratios: the myReferentField2 value is divided by the mapped source value,
            // e.g. 20 over a source of 4 gives 5; a zero or undefined source yields
            // Price.undefined, and a key mapped to null skips this branch and returns null.
            ActiveField numeratorField = myDependentFieldMapping.ContainsKey(field) ? myDependentFieldMapping[field] : null;
            if (numeratorField != null) {
                double numerator = record.ReadDoubleField(numeratorField);
                double denominator = record.ReadDoubleField(myReferentField2);
                return (Price.IsDefined(numerator)
                    && numerator != 0
                    &&
                    Price.IsDefined(denominator)) ?
                        (denominator / numerator) : Price.undefined;
            }
            // Fields this provider does not derive end here; ReadField still stores the null when
            // a record was given, so HasValue reports true for them afterwards.
            return null;
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// True if the ActiveField provider has a value for the field for this symbol
        /// </summary>
        /// <returns>
        /// True if it has a value for this field for this symbol 
        /// If this method returns true then the methods:
        /// 
        /// readIntField(symbol, field, activeRecordListener)
        /// readDoubleField(symbol, field, activeRecordListener) 
        /// readField(symbol, field, activeRecordListener) 
        /// 
        /// will not return undefined values
        /// </returns>
        //========================================
        public virtual bool HasValue(String symbol, ActiveField field,
                                     ActiveRecordListener activeRecordListener, bool isSnapshot)
        {
            // Reports only whether ReadField has stored an entry for this symbol and field,
            // whatever that value is, including null or Price.undefined; it never calculates, so
            // it stays false until a ReadField call with a record.
            Dictionary<ActiveField, Object> symbolValues = myValues.ContainsKey(symbol) ? myValues[symbol] : null;
            return (symbolValues != null && symbolValues.ContainsKey(field));
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Called by the client before requesting the ActiveRecord calls
        /// the getHasValue() and getIntField, getDoubleField and
        /// getObjectField methods.  This gives the data provider it's
        /// first opportunity to touch the last accessed time for this record
        /// so that record doesn't get automatically assigned to snapshot 
        /// status while the client is still requesting the symbol data. 
        /// </summary>
        //========================================
        public virtual void TouchLastAccessedTimes(String symbol, ActiveField field, bool isSnapshot)
        {
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Method used to notify this AdditionalRecordFieldValuesProvider
        /// that we no longer need a ActiveRecord hanging around for 
        /// symbol, this AF and ID requested...
        /// </summary>
        //========================================
        public virtual void AnnounceDispose(String symbol,
                                            ActiveRecordListener activeRecordListener, bool isSnapshot)
        {
        }//------------------------------------------------------------

        /// <summary>
        /// Chooses between the two static lists by myIsHistoricalFieldsV2; the arrays themselves
        /// are returned, so every caller and instance shares the same array.
        /// </summary>
        public virtual ActiveField[] AllProvidedFields
        {
            get
            {
                return myIsHistoricalFieldsV2 ? myProvidedActiveFieldsV2 : myProvidedActiveFieldsV1;
            }
        }
        private static ActiveField[] myProvidedActiveFieldsV1;
        private static ActiveField[] myProvidedActiveFieldsV2;
        //------------------------------------------------------------

        //------------------------------------------------------------
        private static ActiveField myReferentField1;
        //------------------------------------------------------------
        //------------------------------------------------------------
        private static ActiveField myReferentField2;
        //------------------------------------------------------------

        //========================================
        /// <summary>
        /// cleanup anything we might preferably handle our self 
        /// </summary>
        //========================================
        public virtual void Dispose()
        {
            // Drops the per-symbol store; afterwards ReadField and HasValue dereference a null map
            // and throw NullReferenceException, so Dispose must come after the last read.
            myValues = null;
        }//------------------------------------------------------------
    }//------------------------------------------------------------
}
