using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HashSet = System.Collections.Generic.HashSet<string>;
using CommonUtility;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.utils;
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.tuple;
using RenviRio;

using FieldTimeResolution = com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary
{
	/// <summary>
	/// Describes one exchange of the flex dictionary. Most lookups treat a null collection as
	/// "feature not configured", so keep null and empty apart when changing the fields below.
	/// </summary>
	public class FlexExchange
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="initProps">properties loaded from the properties file</param>
        /// <param name="id">exchange id</param>
        /// <param name="name">exchange name</param>
        /// <param name="requestTimeOut">max time in milliseconds to wait for a successful or rejected request before deleting it.</param>
        /// <param name="exchangeSuffix">set of symbol suffix identifying this exchange</param>
        /// <param name="flexCategories">set of flex categories for the exchange</param>
        /// <param name="fieldsData">this exchange field definition</param>
        /// <param name="aggregationsData">this exchange supported aggregations definition</param>
        /// <param name="symbolRegex">array of symbol regex definition for this exchange</param>
        /// <param name="blockedCategories">optionals blocked flex categories the exchange have</param>
        /// <param name="metaDataSupported">Tells if this exchange is subject to metadata support.</param>
        /// <param name="infoFldSupported">Tells if this exchange is subject to information fields support.</param>
        /// <param name="dailyInfoFields">Tells the set of daily type information fields of this exchange.</param>
        /// <param name="flexParserConfig">Tells the flex parser configurations for the exchanges.</param>
        /// <param name="realTimeStatusConfig">Tells the real time state of fields configured for the exchange.</param>
 		public FlexExchange(Dictionary<string, string> initProps, int id, string name, int requestTimeOut, HashSet exchangeSuffix, HashSet flexCategories, FlexFieldsData fieldsData, FlexAggregationData aggregationsData, string[] symbolRegex, int[] blockedCategories, bool metaDataSupported, bool infoFldSupported, HashSet dailyInfoFields, ArrayList flexParserConfig, Dictionary<string, HashSet> realTimeStatusConfig)
        {
            myId = id;
            myName = name;
            myRequestTimeOut = requestTimeOut;
            myExchangeSuffix.UnionWith(exchangeSuffix);
            myFlexCategories = new HashSet(flexCategories);
            myMetaDataSupported = metaDataSupported;
            mySupportInformationFields = infoFldSupported;
            myDailyTypeInformationFields.UnionWith(dailyInfoFields);

            myFields = fieldsData.fields.ToArray();
            if (myFields.Length == 0)
            {
                throw new Exception("FlexExchange() -> exchange: " + myName + " does not have fields defined");
            }
            // Field definitions and aggregation types are parallel lists. Index i of one describes
            // index i of the other, so their sizes must match.
            if (myFields.Length != fieldsData.aggType.Count)
            {
                throw new Exception("FlexExchange() -> exchange: " + myName + ", fields array size: " + myFields.Length + ", must be equal to the fields aggregation type array size: " + fieldsData.aggType.Count);
            }

            for (int index = 0; index < fieldsData.fields.Count; index++)
            {
                // A flexible aggregation is expanded so that each child field also gets its own
                // inner type, taken by the child's position. The parent must then be a
                // FlexibleTimeSeriesField, or the cast throws.
                TimeSeriesField.EAggregationType aggregationType = FlexEnum.ToTimeSeriesAggregationType(fieldsData.aggType[index]);
                myFieldsAggregationType[fieldsData.fields[index]] = aggregationType;
                if (TimeSeriesField.IsFlexibleAggregation(aggregationType))
                {
                    TimeSeriesField[] children = ((FlexibleTimeSeriesField)fieldsData.fields[index]).Children;
                    for (int j = 0; j < children.Length; j++)
                    {
                        // Each child's type comes from its index j, so the order of Children has
                        // to match the order of the inner types.
                        myFieldsAggregationType[children[j]] = TimeSeriesField.GetInnerType(aggregationType, j);
                    }
                }
            }

            if (fieldsData.timeSeriesReferenceFields.Count > 0)
            {
                myTimeSeriesReferenceFields = new Dictionary<string, TimeSeriesField>();
                foreach (TimeSeriesField field in fieldsData.timeSeriesReferenceFields)
                {
                    myTimeSeriesReferenceFields[field.InternalName] = field;
                    // The static registry is shared by every exchange. When two exchanges define
                    // the same internal name, the last one constructed wins.
                    ourAllTimeSeriesReferenceFields[field.InternalName] = field;
                }
            }

            myAvailableAggregations = aggregationsData.myAvailableAggregations;
            if (aggregationsData.myLegacyProtocolAggregations.Count > 0)
            {
                myLegacyProtocolAggregations = aggregationsData.myLegacyProtocolAggregations;
            }

            if (blockedCategories.Length != 0)
            {
                myBlockedCategories = new HashSet<int>();
                foreach (int blockedCategory in blockedCategories)
                {
                    myBlockedCategories.Add(blockedCategory);
                }
            }

            if (fieldsData.timeResolutionToFields.Count > 0)
            {
                // The constructor then runs UpdateFieldsTimeResolution so that every field ends up
                // in some resolution set. That step only happens when the dictionary supplied at
                // least one resolution mapping.
                myTimeResolutionsToFields = fieldsData.timeResolutionToFields;
                UpdateFieldsTimeResolution(myFields);
            }

            // Property keys use the lower-cased exchange name, for example
            // "flex.myexch.defaultfield" for an exchange named "MyExch". A missing key leaves the
            // field name empty.
            mySpecialDefaultFieldInternalName = JavaPropertiesExtensions.SafeGetString(initProps, "flex." + myName.ToLower() + ".specialdefaultfield", "");
            myDefaultFieldInternalName = JavaPropertiesExtensions.SafeGetString(initProps, "flex." + myName.ToLower() + ".defaultfield", "");
            myDefaultTimeSeriesReferenceFieldInternalName = JavaPropertiesExtensions.SafeGetString(initProps, "flex." + myName.ToLower() + ".defaulttimeseriesreffield", M_DEFAULT_TIME_SERIES_REF_FIELD);
            // An empty configured value is treated the same as a missing one, so the default time
            // reference name is never empty.
            if (string.IsNullOrEmpty(myDefaultTimeSeriesReferenceFieldInternalName))
            {
                myDefaultTimeSeriesReferenceFieldInternalName = M_DEFAULT_TIME_SERIES_REF_FIELD;
            }

            if (symbolRegex != null)
            {
                mySymbolRegex = (new List<string>(symbolRegex)).ToArray();
                UpdateSymbolRegexPatterns();
            }

            myRealTimeStatusTickFields = null;
            // The real-time status set has three states. Null means the feature is off. An empty
            // set means every field supports it, as AreAllFieldsRealTimeStatusReadable reads it. A
            // non-empty set lists the only supported fields.
            if (realTimeStatusConfig.Count > 0 && realTimeStatusConfig.ContainsKey(Name))
            {
                HashSet<string> tmpFldsIntName = realTimeStatusConfig[Name];
                if (tmpFldsIntName.Count == 0)
                {
                    myRealTimeStatusTickFields = new HashSet<TimeSeriesField>();
                }
                else
                {
                    // Unknown internal names resolve through
                    // StandardFields.GetFieldByInternalName, and whatever that returns goes into
                    // the set unchanged.
                    myRealTimeStatusTickFields = tmpFldsIntName.Select(x => StandardFields.GetFieldByInternalName(x)).ToHashSet();
                }
            }

            // The dictionary is always created, so the parser-info lookups can call ContainsKey
            // without a null check.
            myParserAdditionalInfo = new Dictionary<TimeSeriesField, FlexParserAdditionalInfo>();
            if (flexParserConfig != null && flexParserConfig.Count > 0)
            {
                // Only the first config entry whose "exchanges" text contains this name is used.
                // Failures here leave the dictionary empty and are not reported.
                UpdateFlexParserAdditionalInfoConfiguration(ExtractFlexParserConfigObject(flexParserConfig), myParserAdditionalInfo);
            }
        }

		/// <summary>
		/// Copy constructor. The collections are new instances, but the fields, aggregations and
		/// FlexHybridAdditionalInfo they hold are the same objects as in the source.
		/// </summary>
		public FlexExchange(FlexExchange source)
		{
			myId = source.myId;
			myName = source.myName;
			myRequestTimeOut = source.myRequestTimeOut;
			myExchangeSuffix = new HashSet<string>(source.myExchangeSuffix);
			myFlexCategories = new HashSet<string>(source.myFlexCategories);
			mySupportInformationFields = source.mySupportInformationFields;
            myDailyTypeInformationFields.UnionWith(source.myDailyTypeInformationFields);
			
			if (source.myFields != null)
			{
				myFields = new TimeSeriesField[source.myFields.Length];
				Array.Copy(source.myFields, 0, myFields, 0, source.myFields.Length);
			}
			foreach (KeyValuePair<TimeSeriesField, TimeSeriesField.EAggregationType> entry in source.myFieldsAggregationType)
			{
				myFieldsAggregationType[entry.Key] = entry.Value;
			}
			if (source.myFieldsMapping != null)
			{
				myFieldsMapping = new Dictionary<TimeSeriesField, TimeSeriesField>(source.myFieldsMapping);
			}

			if (source.myAvailableAggregations != null)
			{
				myAvailableAggregations = new HashSet<Aggregation>(source.myAvailableAggregations);
			}
			if (source.myLegacyProtocolAggregations != null)
			{
				myLegacyProtocolAggregations = new HashSet<Aggregation>(source.myLegacyProtocolAggregations);
			}
			if (source.myBlockedCategories != null)
			{
				myBlockedCategories = new HashSet<int>(source.myBlockedCategories);
			}
			
			mySpecialDefaultFieldInternalName = source.mySpecialDefaultFieldInternalName;
			myDefaultFieldInternalName = source.myDefaultFieldInternalName;
			
			if (source.myTimeSeriesReferenceFields != null)
			{
				myTimeSeriesReferenceFields = new Dictionary<string, TimeSeriesField>(source.myTimeSeriesReferenceFields);
			}

			myDefaultTimeSeriesReferenceFieldInternalName = source.myDefaultTimeSeriesReferenceFieldInternalName;
			myMetaDataSupported = source.myMetaDataSupported;
			// The hybrid info is shared by reference, so the copy and the source see the same
			// object.
			myFlexHybridAdditionalInfo = source.myFlexHybridAdditionalInfo;

            // The set is cleared before it is filled, so the copy ends up holding exactly the
            // source's entries.
            myDateTimeTypeBasedFields.Clear();
            myDateTimeTypeBasedFields.UnionWith(source.myDateTimeTypeBasedFields);
			
			if (source.mySymbolRegex != null)
			{
				mySymbolRegex = new string[source.mySymbolRegex.Length];
				Array.Copy(source.mySymbolRegex, 0, mySymbolRegex, 0, source.mySymbolRegex.Length);
				// Compiled patterns are rebuilt from the copied strings instead of being shared
				// with the source.
				UpdateSymbolRegexPatterns();
			}
			if (source.myTimeResolutionsToFields != null)
			{
				myTimeResolutionsToFields = new Dictionary<FieldTimeResolution, HashSet<TimeSeriesField>>();
				foreach (KeyValuePair<FieldTimeResolution, HashSet<TimeSeriesField>> entry in source.myTimeResolutionsToFields)
				{
					myTimeResolutionsToFields[entry.Key] = new HashSet<TimeSeriesField>(entry.Value);
				}
				// This runs again on the copied map. It only adds entries for fields not yet
				// placed, so applying it twice changes nothing.
				UpdateFieldsTimeResolution(myFields);
			}
			
			if (source.myRealTimeStatusTickFields != null)
			{
				myRealTimeStatusTickFields = new HashSet<TimeSeriesField>(source.myRealTimeStatusTickFields);
			}
			
			myParserAdditionalInfo = new Dictionary<TimeSeriesField, FlexParserAdditionalInfo>();
			if (source.myParserAdditionalInfo != null)
			{
				foreach (KeyValuePair<TimeSeriesField, FlexParserAdditionalInfo> entry in source.myParserAdditionalInfo)
				{
					// Parser info values are shared with the source. Only the dictionary itself is
					// new.
					myParserAdditionalInfo.Add(entry.Key, entry.Value);
				}
			}
		}

        /// <returns> the id of the exchange </returns>
		public virtual int Id
		{
			get
			{
				return myId;
			}
		}

        /// <returns> the name of the exchange </returns>
		public virtual string Name
		{
			get
			{
				return myName;
			}
		}

        /// <returns> the max time in milliseconds to wait for a successful or rejected request before deleting it. </returns>
		public virtual int RequestTimeOut
		{
			get
			{
				return myRequestTimeOut;
			}
		}

        /// <summary>
        /// Checks if this exchange is available for {@link Aggregation aggregation} defined on Flex Dictionary for this exchange
        /// </summary>
        /// <param name="aggregation"> the {@link Aggregation aggregation}</param>
        /// <returns> {@code true} if {@link FlexExchange flex exchange} has the specified aggregation, {@code false} otherwise </returns>
        public virtual bool IsAvailableFor(Aggregation aggregation)
        {
            return myAvailableAggregations.Contains(aggregation);
        }

        /// <returns> {@code true} if the available aggregations contain only tick, {@code false} otherwise </returns>
		public virtual bool OnlyTickAggregation
		{
			get
			{
				// True only when TICK is the one and only aggregation.
				return myAvailableAggregations.Count == 1 && myAvailableAggregations.Contains(Aggregation.TICK);
			}
		}

		public string AvailableAggregationsString
		{
			get
			{
				string str = "";
				foreach (Aggregation aggregation in myAvailableAggregations)
				{
					string shortName = Aggregation.GetShortName(aggregation);
					// Only single-character short names go into the string, for example "TD" for
					// two such aggregations. Longer names are left out.
					if (shortName.Length == 1)
					{
						str += shortName;
					}
				}
				return str;
			}
		}
		
        /// <summary>
        /// Checks if this exchange supports legacy protocol for {@link Aggregation aggregation} defined on Flex Dictionary for this exchange
        /// </summary>
        /// <param name="aggregation"> the {@link Aggregation aggregation}</param>
        /// <returns> {@code true} if {@link FlexExchange flex exchange} supports the legacy protocol for the specified {@link aggregation}, {@code false} otherwise </returns>
        public virtual bool IsLegacyProtocolFor(Aggregation aggregation)
        {
            // Null means no aggregation needs the legacy protocol, so the answer is false.
            return myLegacyProtocolAggregations != null && myLegacyProtocolAggregations.Contains(aggregation);
        }    
		
        /// <returns> {@code true} if this exchange has blocking category processing, {@code false} otherwise </returns>
		public virtual bool HasBlockingCategoryProcessing()
		{
			// The set is only created when at least one category was given, so null and "none
			// blocked" mean the same thing here.
			return myBlockedCategories != null;
		}

        /// <summary>
        /// Checks for flex blocked categories
        /// </summary>
        /// <param name="category"> the flex category to check if it is blocked</param>
        /// <returns> {@code true} if the category is one of the blocked categories supported by this exchange, {@code false} otherwise </returns>
        public virtual bool IsBlockedForFlex(int category)
        {
            return myBlockedCategories != null && myBlockedCategories.Contains(category);
        }

        /// <returns> Special default field for the Flex Exchange </returns>
        public virtual TimeSeriesField SpecialDefaultField
		{
			get
			{
                return FlexDictionaryManager.Instance.GetTimeSeriesFieldFor(mySpecialDefaultFieldInternalName);
			}
		}

        /// <returns> the {@link TimeSeriesField} which from string format can be an regex for the default field </returns>
		public virtual TimeSeriesField GetSpecialDefaultField(string symbol)
		{
			// A plain field name is resolved first. The pair notation is parsed only when the
			// whole string does not name a field.
			TimeSeriesField field = SpecialDefaultField;
			if (field != null)
			{
				return field;
			}
			
			// A malformed pattern or an unknown field name throws inside this block, and the
			// caller then gets null rather than an exception.
			try
			{
				symbol = symbol.Trim();
				// The special default field is read as "regex;;field" pairs, for example
				// "^AB.*;;fieldA;;*;;fieldB". The first pattern that matches the trimmed symbol
				// wins, and "*" matches any symbol. An odd count or an empty string gives null.
				string[] regexFieldPair = mySpecialDefaultFieldInternalName.Split(new string[] { ";;" }, StringSplitOptions.RemoveEmptyEntries);
				if (regexFieldPair.Length == 0 || regexFieldPair.Length % 2 != 0)
				{
					return null;
				}
				for (int i = 0; i < regexFieldPair.Length; i += 2)
				{
					// The "*" test runs before the regex because "*" on its own is not a valid
					// pattern.
					if (regexFieldPair[i].Equals("*", StringComparison.CurrentCultureIgnoreCase) || Regex.IsMatch(symbol, regexFieldPair[i].Trim()))
					{
                        return FlexDictionaryManager.Instance.GetTimeSeriesFieldFor(regexFieldPair[i + 1].Trim());
					}
				}
			}
			catch (Exception )
			{
			}
			return null;
		}

        /// <returns> the Default Field for the flex exchange </returns>
        public virtual TimeSeriesField GetDefaultField()
		{
			return FlexDictionaryManager.Instance.GetTimeSeriesFieldFor(myDefaultFieldInternalName);
		}

        /// <returns> the Default Child Field for the flex exchange, the Default Field can be a {@link SpecialTimeSeriesField} </returns>
        public virtual TimeSeriesField GetDefaultChildField()
        {
            TimeSeriesField defaultField = GetDefaultField();
            // When the default is a SpecialTimeSeriesField, its default child is what gets
            // returned instead of the container.
            if (defaultField != null && defaultField is SpecialTimeSeriesField) return ((SpecialTimeSeriesField)defaultField).DefaultChildField;
            return defaultField;
        }

        /// <returns> true if the default field has regex object notation </returns>
        public bool isDefaultFieldRegex()
        {
            // Only the ";;" separator is looked for. The pairs themselves are not checked here.
            return myDefaultFieldInternalName.Contains(";;");
        }

        /// <returns> the {@link TimeSeriesField} which from string format can be an regex for the default field </returns>
        public virtual TimeSeriesField GetDefaultField(string symbol)
		{
			TimeSeriesField field = GetDefaultField();
			if (field != null)
			{
				return field;
			}
			
			try
			{
				if (string.IsNullOrEmpty(myDefaultFieldInternalName))
				{
					return null;
				}
				
				symbol = symbol.Trim();
				// Same "regex;;field" notation as the special default field. There is no
				// even-count check here: a trailing pattern with no field name throws on i + 1,
				// the catch below absorbs it, and the result is null.
				string [] regexFieldPair = StringHelperClass.Split(myDefaultFieldInternalName, ";;", true);
				for (int i = 0; i < regexFieldPair.Length; i += 2)
				{
					if (regexFieldPair[i].Equals("*", StringComparison.CurrentCultureIgnoreCase) || Regex.IsMatch(symbol, regexFieldPair[i].Trim()))
					{
                        return FlexDictionaryManager.Instance.GetTimeSeriesFieldFor(regexFieldPair[i + 1].Trim());
					}
				}
				
			}
			catch (Exception )
			{
			}
			
			return null;
		}

        /// <summary>
        /// Checks if this exchange supports exchange
        /// </summary>
        /// <param name="exchange"> the exchange to check </param>
        /// <returns> {@code true} if {@link FlexExchange flex exchange} supports the exchange, {@code false} otherwise </returns>
        public virtual bool ContainsExchange(string exchange)
        {
            return myExchangeSuffix.Contains(exchange);
        }

        /// <summary>
        /// Checks if this symbol ends with one of the exchange suffixes starting with '-'.
        /// </summary>
        /// <param name="symbol"> the symbol to check </param>
        /// <returns> {@code true} if the symbol ends with one of the exchange suffixes, {@code false} otherwise </returns>
        public virtual bool ContainsExchangeBasedOnSymbolSuffix(string symbol)
        {
            // in case it is request with user id, we need to discard it
            symbol = symbol.StartsWith("%") && symbol.Contains(";") ? symbol.Substring(0, symbol.IndexOf(';')) : symbol;
            foreach (string exchange in myExchangeSuffix)
            {
                // Only suffix entries that start with '-' count as symbol suffixes. Other entries
                // are matched through ContainsExchange only.
                if (exchange.StartsWith("-") && symbol.EndsWith(exchange))
                {
                    return true;
                }
            }
            return false;
        }

        /// <returns> {@code true} if this exchange has category filter, {@code false} otherwise </returns>
        public virtual bool HasCategoryFilter()
		{
			return myFlexCategories.Count > 0;
		}

		private static RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(FlexExchange));

		private static readonly Dictionary<int, string> sCategoryToFlexCategory = new Dictionary<int, string>();
		
        /// <summary>
        /// Checks if the {@link Category category} belongs to the {@link FlexExchange flex exchange} 
        /// </summary>
        /// <param name="category"> the {@link Category category} to check </param>
        /// <returns> {@code true} if the {@link Category category} belongs to the {@link FlexExchange flex exchange}</returns>
        public virtual bool MatchCategory(int category)
        {
            // The static map is filled on first use. Only the listed category numbers map to
            // "EQUITY", and any other category never matches.
            if (sCategoryToFlexCategory.Count == 0) // then initialize
            {
                sCategoryToFlexCategory[1] = "EQUITY";
                sCategoryToFlexCategory[20] = "EQUITY";
                sCategoryToFlexCategory[34] = "EQUITY";
                sCategoryToFlexCategory[37] = "EQUITY";
                sCategoryToFlexCategory[38] = "EQUITY";
            }
            string flexCategory = sCategoryToFlexCategory.ContainsKey(category) ? sCategoryToFlexCategory[category] : null;
            // A category that is not in the map gives null and is treated as no match.
            return flexCategory != null && myFlexCategories.Contains(flexCategory);
        }

        /// <returns> the {@code String}[] containing the flex exchange suffix </returns>
        public string[] Suffixes
        {
            get
            {
                // Only '-' prefixed suffixes are returned, without the dash. For example "-XY"
                // becomes "XY".
                return myExchangeSuffix.Where(x => x.StartsWith("-")).Select(x => x.Substring(1)).ToArray();
            }
        }

        /// <returns> the {@link TimeSeriesField} default {@link TimeSeriesField} the flex exchange for charting, not based on GUID or porfolios references </returns>
        public virtual TimeSeriesField GetDefaultTimeSeriesTimeReferenceField()
		{
			// The configured name can be a regex list rather than a field name. In that case the
			// lookup misses and the built-in fallback is used.
			TimeSeriesField field = myTimeSeriesReferenceFields.ContainsKey(myDefaultTimeSeriesReferenceFieldInternalName) ? myTimeSeriesReferenceFields[myDefaultTimeSeriesReferenceFieldInternalName] : null;
			if (field == null)
			{
                // A new fallback field is created on every call, so callers must not rely on
                // reference identity for it.
                return new TimeSeriesField(M_DEFAULT_TIME_SERIES_REF_FIELD, FlexEnum.DataType.TIME_MICRO.Type, -1, false, StandardActiveFields.LAST_TIME, M_DEFAULT_TIME_SERIES_REF_FIELD);
			}
			return field;
		}

        /// <returns> the {@link TimeSeriesField} specific symbol default {@link TimeSeriesField} the flex exchange for charting, not based on GUID or porfolios references </returns>
        public virtual TimeSeriesField GetDefaultTimeSeriesTimeReferenceField(string symbol)
        {
            TimeSeriesField field = myTimeSeriesReferenceFields.ContainsKey(myDefaultTimeSeriesReferenceFieldInternalName) ? myTimeSeriesReferenceFields[myDefaultTimeSeriesReferenceFieldInternalName] : null;
            if (field != null)
            {
                return field;
            }

            try
            {
                // This setting separates pattern and field with commas, not ";;". For example
                // "^AB.*,exchange_time,^CD.*,other_time" gives two pairs. An odd count falls back
                // to the shared default entry.
                string[] regexFieldPair = StringHelperClass.Split(myDefaultTimeSeriesReferenceFieldInternalName, ",", true);
                if (regexFieldPair.Length % 2 != 0)
                {
                    return ourAllTimeSeriesReferenceFields[M_DEFAULT_TIME_SERIES_REF_FIELD];
                }

                for (int i = 0; i < regexFieldPair.Length; i += 2)
                {
                    // Unlike the default-field lookups, "*" gets no special case here, so every
                    // entry must be a valid regex. The matched field name must also exist in this
                    // exchange's reference fields, or the indexer throws into the catch.
                    if (Regex.IsMatch(symbol, regexFieldPair[i]))
                    {
                        return myTimeSeriesReferenceFields[regexFieldPair[i + 1]];
                    }
                }
            }
            catch (Exception)
            {
                // silent
            }
            return GetTimeSeriesReferenceFieldForName(M_DEFAULT_TIME_SERIES_REF_FIELD) ?? GetDefaultTimeSeriesTimeReferenceField();
        }

        private const string M_DEFAULT_TIME_SERIES_REF_FIELD = "exchange_time";

        /// <returns> all the {@link TimeSeriesField}s that can be used for time reference in this {@link FlexExchange} </returns>
        public virtual TimeSeriesField[] AllTimeSeriesReferenceFields
		{
			get
			{
				// Returns a new array each time, so callers cannot change the stored map through
				// it.
				if (myTimeSeriesReferenceFields.Count > 0)
				{
					return myTimeSeriesReferenceFields.Values.ToArray();
				}
				return new TimeSeriesField[0];
			}
		}

        /// <summary>
        /// Checks and return the {@link TimeSeriesField time reference} based on the internal name defined by the {@link FlexDictionary} 
        /// </summary>
        /// <param name="internalName"> the {@link String internal name} of the {@link TimeSeriesField time reference} to get</param>
        /// <returns> the {@link TimeSeriesField time reference} if found, {@code null} otherwise</returns>
        public static TimeSeriesField GetTimeSeriesReferenceFieldForName(string internalName)
        {
            // Looks only at the shared registry, so a name defined by any exchange is found.
            if (internalName == null)
            {
                return null;
            }
            if (!ourAllTimeSeriesReferenceFields.ContainsKey(internalName))
            {
                return null;
            }
            return ourAllTimeSeriesReferenceFields[internalName];
        }

        /// <returns> the tick {@link TimeSeriesField}s of this {@link FlexExchange}, or its aggregated fields when {@code tickFields} is {@code false} </returns>
        public virtual TimeSeriesField[] GetTimeSeriesFields(bool tickFields)
		{
			TimeSeriesField[] fields = null;
			if (tickFields)
			{
				fields = myFields.ToArray();
			}
			else
			{
				// For bar requests, each flexible or special field is replaced by its child
				// fields. Tick requests keep the parent fields.
				fields = ExtractAggregatedFields(myFields);
			}
			return fields;
		}
		
		private TimeSeriesField[] ExtractAggregatedFields(TimeSeriesField[] tickFields)
		{
			List<TimeSeriesField> aggregatedFields = new List<TimeSeriesField>();
			foreach (TimeSeriesField field in tickFields)
			{
				// Special fields are checked before the flexible aggregation type, so a field that
				// is both gets the special path.
				if (field.IsSpecialField)
				{
					foreach (TimeSeriesField innerField in ((SpecialTimeSeriesField) field).Children)
					{
						aggregatedFields.Add(innerField);
					}
				}
				else if (myFieldsAggregationType.ContainsKey(field) && TimeSeriesField.IsFlexibleAggregation(myFieldsAggregationType[field]))
				{
					aggregatedFields.AddRange(((FlexibleTimeSeriesField)field).Children);
				}
				else
				{
					aggregatedFields.Add(field);
				}
			}
			return aggregatedFields.ToArray();
		}

		
        /// <summary>
        /// The fields mapping from standard fields to this exchange flex fields used for aggregation fields.
        /// We need to map fields from standard to exchange on order to match the right aggregation type to each flex field  
        /// </summary>
        protected internal virtual Dictionary<TimeSeriesField, TimeSeriesField> FieldsMapping
        {
            set
            {
                // The setter replaces the whole mapping instead of merging into it.
                myFieldsMapping.Clear();
				foreach (KeyValuePair<TimeSeriesField, TimeSeriesField> entry in value)
				{
					myFieldsMapping.Add(entry.Key, entry.Value);
				}
            }
        }
		
        /// <summary>
        /// Checks if the {@link FlexExchange flex exchange} has the standard field mapped to
        /// </summary>
        /// <param name="standardField"> the standard {@link TumeSeriesFiel fields} </param>
        /// <returns> {@code true} if {@link FlexExchange flex exchange} has the standard field mapped to {@code false} otherwise </returns>
        public virtual bool HasMappedFieldFor(TimeSeriesField standardField)
		{
			return myFieldsMapping.ContainsKey(standardField);
		}

        /// <summary>
        /// Gets the {@link TimeSeriesField} mapped for the {@link FlexField flex field}
        /// </summary>
        /// <param name="standardField"> the standard {@link TumeSeriesFiel fields} </param>
        /// <returns>the {@link TimeSeriesField} mapped for the {@link FlexField flex field} if standardField is mapped, null otherwise</returns>
        public virtual TimeSeriesField GetMappedFieldFor(TimeSeriesField standardField)
		{
			return standardField != null && myFieldsMapping.ContainsKey(standardField) ? myFieldsMapping[standardField] : null;
		}

		
        /// <summary>
        /// Checks if {@link FlexExchange flex exchange} has aggregation type for the {@link TimeSeriesField} specified
        /// </summary>
        /// <param name="flexTickField"> the {@link TimeSeriesField} specified </param>
        /// <returns> {@code true} if {@link FlexExchange flex exchange} has the {@link TimeSeriesField.EAggregationType} for the field specified on the parameter, {@code false} otherwise.</returns>
        public virtual bool HasAggregationTypeFor(TimeSeriesField flexTickField)
		{
			return myFieldsAggregationType.ContainsKey(flexTickField);
		}

        /// <summary>
        /// Gets the {@link com.dallezo.jmaf.charts.TimeSeriesField.EAggregationType aggregation type} for the exchange {@link FlexField flex field}
        /// </summary>
        /// <param name="flexTickField"> the {@link FlexTickChart flex tick field}</param>
        /// <returns>the {@link com.dallezo.jmaf.charts.TimeSeriesField.EAggregationType aggregation type} for the {@link FlexField flex field} if exists, {@code NONE} otherwise</returns>
        public virtual TimeSeriesField.EAggregationType GetFieldAggregationType(TimeSeriesField flexTickField)
		{
			if (!myFieldsAggregationType.ContainsKey(flexTickField))
			{
				return TimeSeriesField.EAggregationType.NONE;
			}
			return myFieldsAggregationType[flexTickField];
		}

        public virtual bool HasAtLeastOneAggregationTypeFor(params TimeSeriesField.EAggregationType[] aggregationTypes)
        {
            // The values are copied once so that each requested type is a linear search over all
            // field types.
            List<TimeSeriesField.EAggregationType> fieldsAggTypes = new List<TimeSeriesField.EAggregationType>(myFieldsAggregationType.Values);
            foreach (TimeSeriesField.EAggregationType type in aggregationTypes)
            {
                if (fieldsAggTypes.Contains(type))
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Fields whose names are listed as daily information fields go into the daily set. Every
		/// other field goes into the intraday set unless a set from the dictionary already holds
		/// it. This way each field gets one resolution.
		/// </summary>
		protected internal virtual void UpdateFieldsTimeResolution(TimeSeriesField[] fields)
		{
			foreach (TimeSeriesField field in fields)
			{
                if (myDailyTypeInformationFields.Contains(field.InternalName))
                {
                    // The daily set is created on demand when the dictionary did not define one.
                    HashSet<TimeSeriesField> fieldSet = myTimeResolutionsToFields.ContainsKey(FieldTimeResolution.daily) ? myTimeResolutionsToFields[FieldTimeResolution.daily] : null;
                    if (fieldSet == null)
                    {
                        fieldSet = new HashSet<TimeSeriesField>();
                        myTimeResolutionsToFields[FieldTimeResolution.daily] = fieldSet;
                    }
                    fieldSet.Add(field);
                }
                else if (!myTimeResolutionsToFields.ContainsKey(FieldTimeResolution.daily) || !myTimeResolutionsToFields[FieldTimeResolution.daily].Contains(field))
                {
                    if (!myTimeResolutionsToFields.ContainsKey(FieldTimeResolution.intraday) || !myTimeResolutionsToFields[FieldTimeResolution.intraday].Contains(field))
                    {
                        HashSet<TimeSeriesField> fieldSet = myTimeResolutionsToFields.ContainsKey(FieldTimeResolution.intraday) ? myTimeResolutionsToFields[FieldTimeResolution.intraday] : null;
                        if (fieldSet == null)
                        {
                            fieldSet = new HashSet<TimeSeriesField>();
                            myTimeResolutionsToFields[FieldTimeResolution.intraday] = fieldSet;
                        }
                        fieldSet.Add(field);
                    }
                }
            }
		}
		
        /// <summary>
        /// Tells if the {@link FlexExchange flex exchange} has the {@link TimeSeriesField} modeled for at least one
        /// {@link FieldTimeResolution} 
        /// </summary>
        /// <returns> {@code true} if at least one time resolution is modeled, {@code false} otherwise</returns>
		public virtual bool HasTimeResolutionForFields()
		{
			return myTimeResolutionsToFields != null && myTimeResolutionsToFields.Count > 0;
		}

        /// <returns>the set of {@link FieldTimeResolution} modeled for this exchange </returns>
        public virtual HashSet<FieldTimeResolution> FieldsTimeResolutionSet
		{
			get
			{
				return new HashSet<FieldTimeResolution>(myTimeResolutionsToFields.Keys);
			}
		}

        /// <returns> the set of {@link TimeSeriesField} for a time resolution </returns>
        public virtual HashSet<TimeSeriesField> GetFieldsForTimeResolution(FieldTimeResolution timeResolution)
		{
            // The Dictionary indexer throws KeyNotFoundException for a resolution that is not in
            // the map. Check FieldsTimeResolutionSet first.
            return new HashSet<TimeSeriesField>(myTimeResolutionsToFields[timeResolution]);
		}

        /// <summary>
        /// Gets the time resolution this {@link TimeSeriesField} is modeled at 
        /// </summary>
        /// <param name="tickField"> the {@link TimeSeriesField} to check</param>
        /// <returns>the time resolution this {@link TimeSeriesField} is modeled at, none otherwise</returns>
        public virtual FieldTimeResolution GetTimeResolutionForField(TimeSeriesField tickField)
		{
			if (myTimeResolutionsToFields == null)
			{
				return FieldTimeResolution.none;
			}
			// When a field sits in several sets, whichever key comes first in enumeration is
			// returned.
			foreach (FieldTimeResolution timeResolution in myTimeResolutionsToFields.Keys)
			{
				if (myTimeResolutionsToFields[timeResolution].Contains(tickField))
				{
					return timeResolution;
				}
			}
			return FieldTimeResolution.none;
		}

        private void UpdateSymbolRegexPatterns()
        {
            List<Regex> regexPatternList = new List<Regex>();
            foreach (string regex in mySymbolRegex)
            {
                // Empty strings and entries starting with "*" mean "any symbol". They are kept out
                // of the compiled list so matching needs no regex for them.
                if (string.IsNullOrEmpty(regex) || "*".Equals(regex)
                        || regex.Trim().StartsWith("*")) //optimize for performance, no need to use regex to compare
                {
                    continue;
                }
                // RegexOptions.Compiled costs more to build but is faster on repeated symbol
                // matching. An invalid pattern throws here, during construction.
                regexPatternList.Add(new Regex(regex, RegexOptions.Compiled));
            }
            mySymbolRegexPattern = regexPatternList.ToArray();
        }
        /// <summary>
        /// Checks if the {@link FlexExchange flex exchange} handles a regex or if it is the default one 
        /// </summary>
        /// <returns> {@code true} if the {@link FlexExchange flex exchange} handles a regex other than default, {@code false} otherwise</returns>
        public virtual bool HasSymbolRegex()
        {
            if (mySymbolRegex == null || mySymbolRegex.Length == 0)
            {
                return false;
            }
            foreach (string regex in mySymbolRegex)
            {
                // This applies the same skip rule as UpdateSymbolRegexPatterns. It is true only if
                // some entry is a real pattern.
                if (string.IsNullOrEmpty(regex) || "*".Equals(regex.Trim())
                        || regex.Trim().StartsWith("*")) //optimize for performance, no need to use regex to compare
                {
                    continue;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks if the symbol matches one of the {@link FlexExchange flex exchange} symbol expressions
        /// </summary>
        /// <param name="symbol"> the symbol to check</param>
        /// <returns> {@code true} if the symbol matches one of the exchange expressions, {@code false} otherwise</returns>
        public virtual bool MatchSymbolRegexFor(string symbol)
        {
            foreach (Regex pattern in mySymbolRegexPattern)
            {
                if (pattern != null && pattern.IsMatch(symbol))
                {
                    return true;
                }
            }
            return false;
        }
		
        /// <summary>
        /// Checks if the {@link MetaDataSupportMessage} is supported on the exchange being built
        /// </summary>
        /// <returns> {@code true} if the exchange supports metadata the exchange being built, {@code false} otherwise</returns>
        public virtual bool MetaDataSupported
        {
            get
            {
                return myMetaDataSupported;
            }
        }

        /// <returns> {@code true} if the exchange supports information fields the exchange being built, {@code false} otherwise </returns>
        public virtual bool AreInformationFieldsSupported()
		{
			return mySupportInformationFields;
		}

        /// <summary>
        /// Called by the dictionary when creates all fields defined to load {@link DateTime} time based fields.
        /// </summary>
        /// <param name="setOfDTFields"> the set of Date Time fields</param>
        protected internal virtual void UpdateDateTimeTypeBasedFields(HashSet<TimeSeriesField> setOfDTFields)
        {
            myDateTimeTypeBasedFields.UnionWith(setOfDTFields);
        }

        /// <summary>
        /// Checks if the time series field for this exchange is a {@link Calendar} based or {@link DateTime} time based
        /// </summary>
        /// <param name="dateTimeField"> the time series field to be checked</param>
        /// <returns> {@code true} if the dateTimeField is DateTime based, {@code false} otherwise</returns>
        public virtual bool IsDateTimeTypeBasedField(TimeSeriesField dateTimeField)
        {
            return myDateTimeTypeBasedFields.Contains(dateTimeField);
        }

        /// <returns> {@code true} if the flex exchange has {@link FlexHybridAdditionalInfo} otherwise returns {@code false} </returns>
        public virtual bool HasFlexHybridAdditionalInfo()
		{
			return myFlexHybridAdditionalInfo != null;
		}

		public virtual FlexHybridAdditionalInfo FlexHybridAdditionalInfo
		{
			get
			{
				return myFlexHybridAdditionalInfo;
			}
			set
			{
				myFlexHybridAdditionalInfo = value;
			}
		}
		
		
		// the variables and methods to support real time status readable fields configuration
        /// <returns> {@code true} if the flex exchange has {@code real time status} feature supported or not, {@code false} otherwise </returns>
        public virtual bool RealTimeStatusReadable
		{
			get
			{
                return myRealTimeStatusTickFields != null;
			}
		}

        /// <summary>
        /// Checks if all the flex exchange fields have {@code real time status} feature supported or not. 
        /// By default the real time status is optional and is supported only if the corresponding configuration is present.
        /// If the configuration assigns an empty set for the real time status field, it will be considered supported.
        /// </summary>
        /// <returns> {@code true} if the flex exchange has all the fields with {@code real time status} feature supported or not, {@code false} otherwise </returns>
        public virtual bool AreAllFieldsRealTimeStatusReadable()
		{
			return myRealTimeStatusTickFields != null && myRealTimeStatusTickFields.Count == 0;
		}

        /// <summary>
        /// Checks if the flex exchange field has {@code real time status} feature supported or not.
        /// </summary>
        /// <param name="tickField"> the flex exchange field to be checked for {@code real time status} support</param>
        /// <returns> {@code true} if the flex exchange field support {@code real time status} feature, {@code false} otherwise </returns>
        public virtual bool IsFieldRealTimeStatusReadable(TimeSeriesField tickField)
		{
			return myRealTimeStatusTickFields != null && myRealTimeStatusTickFields.Contains(tickField);
		}

		
		// the variables and methods to support Flex Parser configuration
        // the Flex Parser additional information for this Flex Exchange obtained from the configuration
        private readonly Dictionary<TimeSeriesField, FlexParserAdditionalInfo> myParserAdditionalInfo;
		
        private Dictionary<string, Object> ExtractFlexParserConfigObject(ArrayList flexParserConfig)
        {
            try
            {
                for (int i = 0; i < flexParserConfig.Count; i++)
                {
                    Dictionary<string, object> configObj = flexParserConfig[i] as Dictionary<string, object>;
                    // The match is a substring test, so a name that appears inside another
                    // exchange's name also matches. An entry without an "exchanges" key throws
                    // into the catch and ends the search with null.
                    if ((configObj["exchanges"] as string).Contains(Name))
                    {
                        return configObj;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
		
        private void UpdateFlexParserAdditionalInfoConfiguration(Dictionary<string, Object> configObj, Dictionary<TimeSeriesField, FlexParserAdditionalInfo> parserAdditionalInfo)
        {
            if (configObj == null)
            {
                return;
            }
            try
            {
				// The "structureschemamapping" format is
				// "field,STRUCT:node:name,STRUCT:node:name;field2,...". STRUCT must parse as a
				// DataStructure name, and each element needs three parts separated by ':'.
				string[] fldStrctrSchmaMapArrary = StringHelperClass.Split((configObj["structureschemamapping"] as string).Trim(), ";", true);
				var fldsStrctrSchmaMap = new Dictionary<TimeSeriesField, Dictionary<FlexEnum.DataStructure, Dictionary<string, string>>>();
                foreach (string fldStrctrSchma in fldStrctrSchmaMapArrary)
                {
					string[] dataArrary = StringHelperClass.Split(fldStrctrSchma.Trim(), ",", true);
                    TimeSeriesField field = StandardFields.GetFieldByInternalName(dataArrary[0].Trim());
                    if (field != null)
                    {
						var strctrSchmaMap = fldsStrctrSchmaMap.ContainsKey(field) ? fldsStrctrSchmaMap[field] : null;
                        if (strctrSchmaMap == null)
                        {
                            strctrSchmaMap = new Dictionary<FlexEnum.DataStructure, Dictionary<string, string>>();
                            fldsStrctrSchmaMap[field] = strctrSchmaMap;
                        }
                        for (int i = 1; i < dataArrary.Length; i++)
                        {
							string[] elementArray = StringHelperClass.Split(dataArrary[i].Trim(), ":", true);
							// An unknown structure name throws. The catch below then drops all
							// remaining parser configuration for this exchange.
							FlexEnum.DataStructure dataStructure = (FlexEnum.DataStructure) System.Enum.Parse(typeof(FlexEnum.DataStructure), elementArray[0].Trim());
                            var schmaNode2NameMap = strctrSchmaMap.ContainsKey(dataStructure) ? strctrSchmaMap[dataStructure] : null;
                            if (schmaNode2NameMap == null)
                            {
                                schmaNode2NameMap = new Dictionary<string, string>();
                                strctrSchmaMap[dataStructure] = schmaNode2NameMap;
                            }
                            // A repeated node name for the same structure replaces the earlier
                            // one.
                            schmaNode2NameMap[elementArray[1].Trim()] = elementArray[2].Trim();
                        }
                    }
                }

                // The "additionalfieldstoread" format is "field,extra1,extra2;field2,...". Unknown
                // names are skipped quietly.
                string[] additnlFldsArray = StringHelperClass.Split((configObj["additionalfieldstoread"] as string).Trim(), ";", true);
                var additnlFldsMap = new Dictionary<TimeSeriesField, HashSet<TimeSeriesField>>();
                foreach (string addtnlFlds in additnlFldsArray)
                {
					string[] addtnlFldsArray = StringHelperClass.Split(addtnlFlds.Trim(), ",", true);
                    var field = StandardFields.GetFieldByInternalName(addtnlFldsArray[0].Trim());
                    if (field != null)
                    {
                        HashSet<TimeSeriesField> additnlFldsSet = additnlFldsMap.ContainsKey(field) ? additnlFldsMap[field] : null;
                        if (additnlFldsSet == null)
                        {
                            additnlFldsSet = new HashSet<TimeSeriesField>();
                            additnlFldsMap[field] = additnlFldsSet;
                        }
                        for (int i = 1; i < addtnlFldsArray.Length; i++)
                        {
                            TimeSeriesField addtnlField = StandardFields.GetFieldByInternalName(addtnlFldsArray[i].Trim());
                            if (addtnlField != null)
                            {
                                additnlFldsSet.Add(addtnlField);
                            }
                        }
                    }
                }

                // Info is built only for fields that are redefinitions and belong to this
                // exchange. The first redefinition seen wins when a field appears more than once.
                foreach (IDictionary<string, string> ltnIntName2FlexIntNameMap in FlexDictionaryParser.FlexFieldsRedefinitions.Values)
                {
                    foreach (string ltnFldIntName in ltnIntName2FlexIntNameMap.Keys)
                    {
                        var smrFlexField = StandardFields.GetFieldByInternalName(ltnIntName2FlexIntNameMap[ltnFldIntName]);
                        if (smrFlexField != null && myFieldsAggregationType.ContainsKey(smrFlexField) && !parserAdditionalInfo.ContainsKey(smrFlexField))
                        {
                            // A field with no schema or extra-field entries still gets an info
                            // object, with null parts.
                            parserAdditionalInfo[smrFlexField] = new FlexParserAdditionalInfo(smrFlexField, 
                                                                        fldsStrctrSchmaMap.ContainsKey(smrFlexField) ? fldsStrctrSchmaMap[smrFlexField] : null, 
                                                                        additnlFldsMap.ContainsKey(smrFlexField) ? additnlFldsMap[smrFlexField] : null, 
                                                                        Name);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
		
        /// <summary>
        /// Checks if the {@link TimeSeriesField} has any additional information defined on the flex parser configuration for this Flex Exchange
        /// </summary>
        /// <param name="field"> the {@link TimeSeriesField} to check </param>
        /// <returns> {@code true} if the {@link TimeSeriesField} is defined on the flex parser configuration, {@code false} otherwise</returns>
        public virtual bool HasParserAdditionalInfoFor(TimeSeriesField field)
        {
            return myParserAdditionalInfo.ContainsKey(field);            
        }

        /// <summary>
        /// Gets the {@link FlexParserAdditionalInfo} object to handle advanced flex parser configuration for the {@link TimeSeriesField} specified
        /// </summary>
        /// <param name="field"> the {@link TimeSeriesField} to get the advanced flex parser configuration for</param>
        /// <returns> {@code null} if the {@link TimeSeriesField} is not defined on the flex parser configuration, not {@code null} otherwise</returns>
        public virtual FlexParserAdditionalInfo GetParserAdditionalInfoFor(TimeSeriesField field)
        {
            return field != null && myParserAdditionalInfo.ContainsKey(field) ? myParserAdditionalInfo[field] : null;
        }

        /// <returns> the {@link DayOfWeek} this exchange bundles weekly data on. </returns>
        public DayOfWeek GetWeeklyBarDay()
        {
            // These settings are read from the additional configuration singleton on every call,
            // keyed by exchange name.
            return FlexExchangesAdditionalConfiguration.Instance.WeeklyBarDay(Name).day;
        }
        
        /// <returns> if the exchange allows multiple fields requests for the {@link Aggregation aggregation} specified. </returns>
        public bool AllowMultiFieldRequests(Aggregation aggregation)
        {
            return FlexExchangesAdditionalConfiguration.Instance.MultiFieldRequest(Name).allowableAggregations.Contains(aggregation);
        }

        /// <returns> the {@link delay} the exchange needs between multiField requests. </returns>
        public long GetMultiFieldsRequestDelay()
        {
            return FlexExchangesAdditionalConfiguration.Instance.MultiFieldRequest(Name).delay;
        }

        /// <returns> the {@link barsSize} the exchange needs when processing bars requests if no request size is specified. </returns>
        public int GetDefaultBarsRequestSize()
        {
            return FlexExchangesAdditionalConfiguration.Instance.RequestSize(Name).barsSize;
        }

        /// <returns> the {@link ticksSize} the exchange needs when processing ticks requests if no request size is specified. </returns>
        public int GetDefaultTicksRequestSize()
        {
            return FlexExchangesAdditionalConfiguration.Instance.RequestSize(Name).ticksSize;
        }
		
        /// <summary>
        /// A plain exchange is never grouped. A grouping subclass overrides this, together with
        /// AddExchange and ResolveExchange.
        /// </summary>
        protected internal virtual bool GroupedExchange
        {
            get
            {
                return false;
            }
        }

        protected internal virtual void AddExchange(FlexExchange exchange)
        {
        }

        /// <returns> the {@link FlexExchange} for the exchange this exchange points to. </returns>
        public virtual FlexExchange ResolveExchange(Aggregation aggregation, string symbolExchange)
        {
            // A single exchange always resolves to itself, whatever the aggregation or symbol.
            return this;
        }

        public override string ToString()
        {
            return "{ id: " + myId + ", name: " + myName + " }";
        }

        /// <summary>
        /// The map for the exchange, time series reference, time series fields
        /// </summary>
        private static readonly Dictionary<string, TimeSeriesField> ourAllTimeSeriesReferenceFields = new Dictionary<string, TimeSeriesField>();
		private int myId = -1;
        /// <summary>
        /// The exchange name
        /// </summary>
        private string myName = "";
		private int myRequestTimeOut;
        /// <summary>
        /// The set of exchange symbol suffix for out of table definition
        /// </summary>
        private HashSet<string> myExchangeSuffix = new HashSet<string>();
        /// <summary>
        /// The set of exchange flex categories
        /// </summary>
        private readonly HashSet<string> myFlexCategories;
        /// <summary>
        /// The array of exchange field
        /// </summary>
        private TimeSeriesField[] myFields = new TimeSeriesField[0];
        /// <summary>
        /// The exchange mapping from standard to Flex field.
        /// This value is mandatory thanks to aggregation types.
        /// Once standard fields and aggregation type definitions are loaded from the same dictionary, we don't need it anymore.
        /// </summary>
        private Dictionary<TimeSeriesField, TimeSeriesField> myFieldsMapping = new Dictionary<TimeSeriesField, TimeSeriesField>();
        /// <summary>
        /// The aggregation type for each exchange field
        /// </summary>
        private Dictionary<TimeSeriesField, TimeSeriesField.EAggregationType> myFieldsAggregationType = new Dictionary<TimeSeriesField, TimeSeriesField.EAggregationType>();
        /// <summary>
        /// This map stays null unless the dictionary supplied time-resolution mappings, and
        /// HasTimeResolutionForFields tests for that.
        /// </summary>
        private Dictionary<FieldTimeResolution, HashSet<TimeSeriesField>> myTimeResolutionsToFields;
		
		/// <summary>
        /// The exchange available aggregation
        /// </summary>
        private HashSet<Aggregation> myAvailableAggregations = new HashSet<Aggregation>();
		/// <summary>
        /// The exchange set of aggregations that require legacy protocol.
        /// This means the flex symbol must not contain the user id. In general this is legacy protocol requirement.
        /// </summary>
        private HashSet<Aggregation> myLegacyProtocolAggregations;
		/// <summary>
        /// The blocked categories for this exchange
        /// </summary>
        private HashSet<int> myBlockedCategories;

		/// <summary>
        /// Special default fields this exchange may have
        /// </summary>
        private string mySpecialDefaultFieldInternalName = "";
		/// <summary>
        /// The default flex field for this exchange
        /// </summary>
        private string myDefaultFieldInternalName = "";
		
		/// <summary>
        /// The {@link TimeSeriesField} that represent the e time reference tuple field for this flex exchange, it must be referenced on the flexdictionary.properties file.
        /// It can be a {@link String regex for the symbol} mapped with timeseries field {@link String internal name}
        /// </summary>
        private Dictionary<string, TimeSeriesField> myTimeSeriesReferenceFields = new Dictionary<string, TimeSeriesField>();
		/// <summary>
		/// Used when no reference field is configured, and also as the key for the shared fallback
		/// entry.
		/// </summary>
		private string myDefaultTimeSeriesReferenceFieldInternalName = M_DEFAULT_TIME_SERIES_REF_FIELD;
	    private readonly bool myMetaDataSupported;
		
        /// <summary>
        /// Set of time series fields that are DateTime based
        /// </summary>
        private readonly HashSet<TimeSeriesField> myDateTimeTypeBasedFields = new HashSet<TimeSeriesField>();
		
		/// <summary>
        /// The information fields support flag
        /// </summary>
        private bool mySupportInformationFields;
		
		/// <summary>
        /// The flex hybrid additional information of this exchange
        /// </summary>
        private FlexHybridAdditionalInfo myFlexHybridAdditionalInfo;

		/// <summary>
        /// Set of sumbols regex to identify the exchange, by default the exchange it is considered the default one
        /// </summary>
        private string[] mySymbolRegex;
		/// <summary>
		/// This only holds real patterns. Wildcard entries are filtered out in
		/// UpdateSymbolRegexPatterns.
		/// </summary>
		private Regex[] mySymbolRegexPattern;

		/// <summary>
        /// Set of daily type information fields of this exchange.
        /// </summary>
        private HashSet<string> myDailyTypeInformationFields = new HashSet<string>();

		// the variables and methods to support real time status readable fields configuration
        /// <summary>
        /// Tells the set of fields readable to obtain {@code real time status} data
        /// </summary>
        private HashSet<TimeSeriesField> myRealTimeStatusTickFields;
	}

}
