/*
 * Turns a parsed JSON market-data dictionary into time frames, time series fields, exchange
 * trading sessions and exchange descriptions, and passes sessions and exchanges to
 * FlexDictionaryManager.Instance. Static setters fill process-wide configuration: field
 * redefinitions, display names, active-field mappings and per-exchange options. Field creation and
 * exchange loading read that configuration, so it takes effect only if set before Parse. The
 * constructor builds the shared time zone map and the overridden sessions map. Parse loads time
 * frames and field dictionaries first, creating each field under its own name and under every name
 * any exchange redefines it to; each exchange then looks its fields up by name in that registry.
 */
namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary
{
	using fastJSON;
	using RenviRio;
	using JavaProperties = CommonUtility.JavaProperties;
	using JavaPropertiesExtensions = CommonUtility.JavaPropertiesExtensions;
	using ActiveField = com.dallezo.jmaf.tuple.ActiveField;
	using StandardActiveField = com.dallezo.jmaf.tuple.StandardActiveField;
	using StandardActiveFields = com.dallezo.jmaf.tuple.StandardActiveFields;
	using Aggregation = com.dallezo.jmaf.charts.Aggregation;
	using FlexibleTimeSeriesField = com.dallezo.jmaf.charts.FlexibleTimeSeriesField;
	using SpecialChildTimeSeriesField = com.dallezo.jmaf.charts.SpecialChildTimeSeriesField;
	using SpecialTimeSeriesField = com.dallezo.jmaf.charts.SpecialTimeSeriesField;
	using StandardFields = com.dallezo.jmaf.charts.StandardFields;
	using TimeSeriesField = com.dallezo.jmaf.charts.TimeSeriesField;
	using com.dallezo.jmaf.charts.util;
	using TradingSession = com.dallezo.jmaf.charts.util.TradingSession;
	using FlexExchangesAdditionalConfiguration = com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig.FlexExchangesAdditionalConfiguration;
	using FlexSession = com.dallezo.jmafkit.marketcenter.flexdatadictionary.session.FlexSession;
	using FlexAggregationData = com.dallezo.jmafkit.marketcenter.flexdatadictionary.utils.FlexAggregationData;
	using FlexFieldsData = com.dallezo.jmafkit.marketcenter.flexdatadictionary.utils.FlexFieldsData;

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	/// <summary>
	/// Instance maps hold what one Parse call produced, while the static maps and ORDINAL are
	/// shared by all instances; the constructor reassigns the static time zone, overridden session
	/// and metadata maps on every construction.
	/// </summary>
	public class FlexDictionaryParser
	{
		private void InitializeInstanceFields()
		{
			// All six instance maps are filled only by Parse; they are created empty here so
			// lookups made before Parse return null or false rather than failing.
			myTimeFrames = new Dictionary<string, FlexTimeFrame>();
			myFieldsDictionary = new Dictionary<int, FlexFieldDictionary>();
			myInternalNameToFields = new Dictionary<string, TimeSeriesField>();
			myInternalNameToSpecialField = new Dictionary<string, TimeSeriesField>();
			myFlexFieldsLastAggType = new Dictionary<string, FlexEnum.AggregationType>();
			myInformativeFields = new HashSet<TimeSeriesField>();
		}

		public FlexDictionaryParser(JavaProperties initialProps)
		{
			InitializeInstanceFields();
			// Must run before InitializeOverriddenFlexSessions, which looks configured flex time
			// zone names up in ourFlexTimeZonesToTimeZones; without it that lookup fails and the
			// catch there leaves no overrides.
			ourFlexTimeZonesToTimeZones = InitializeTimeZones(initialProps);
			ourOverriddenFlexSessions = InitializeOverriddenFlexSessions(initialProps);
			ourMetaDataSupportedExchanges = JavaPropertiesExtensions.GetPropertyAsSet(initialProps, "flex.exchanges.withmetadata");
			FlexSession.Initialize(initialProps);
			myInitProps = initialProps;
		}

		public virtual FlexTimeFrame GetTimeFrame(string timeFrameId)
		{
			// Time frames are stored by name, so the id is first passed through FlexTimeFrame's
			// mapping; the mapped name is the one looked up, and an unknown name gives null.
			string mappedTimeFrameId = FlexTimeFrame.GetMappedTimeFrameIfExist(timeFrameId);
			return myTimeFrames.ContainsKey(mappedTimeFrameId) ? myTimeFrames[mappedTimeFrameId] : null;
		}

		protected internal virtual TimeSeriesField GetFlexFieldFor(string internalName)
		{
			if (string.IsNullOrWhiteSpace(internalName))
			{
				return null;
			}
			// Keys are internal names, either a description name, lowercased and trimmed, or a
			// redefined name from configuration; bar plot children are stored under suffixed keys
			// such as name_open.
			return myInternalNameToFields.ContainsKey(internalName) ? myInternalNameToFields[internalName] : null;
		}

		protected internal virtual IDictionary<string, TimeSeriesField> FlexFields
		{
			get
			{
				return myInternalNameToFields;
			}
		}

		protected internal virtual IDictionary<string, TimeSeriesField> SpecialFields
		{
			get
			{
				return myInternalNameToSpecialField;
			}
		}

		protected internal virtual bool IsInformativeField(TimeSeriesField infoField)
		{
			// The set is filled by CreateInformationalField, so only fields built from INFORMATION
			// descriptions answer true here.
			return infoField != null && myInformativeFields.Contains(infoField);
		}

		public virtual bool Parse(Dictionary<string, string> initProps, object json)
		{
			FlexDictionaryManager manager = FlexDictionaryManager.Instance;

			// The root must be a dictionary with "header" and "payload" entries; a missing key
			// throws KeyNotFoundException out of Parse rather than returning false.
			Dictionary<string, object> header = ((Dictionary<string, object>)json)[HEADER] as Dictionary<string, object>;
			if (header.ContainsKey("version") && header["version"] != null)
			{
				logger.info("Using Flex dictionary version " + header["version"].ToString());
			}
			Dictionary<string, object> payload = ((Dictionary<string, object>)json)[PAYLOAD] as Dictionary<string, object>;

			string status = payload["status"] as string;
			// The comparison ignores case, so "OK" passes too; any other status returns false
			// before any loader runs, leaving all instance maps empty.
			if (!"ok".Equals(status, StringComparison.CurrentCultureIgnoreCase))
			{
				return false;
			}

			// Order matters: LoadExchanges reads myTimeFrames and the field registry built by the
			// two loaders before it, and StandardFields is published only after every field
			// exists.
			LoadTimeFrames(payload);
			LoadFieldsDictionary(initProps, payload);
			StandardFields.FlexFields = new HashSet<TimeSeriesField>(FlexFields.Values);
			StandardFields.SpecialFlexFields = new HashSet<TimeSeriesField>(SpecialFields.Values);
			LoadSessions(manager, payload);
			LoadExchanges(manager, payload);

			return true;
		}

		//  -------------------------------------------------------------------------

		private void LoadTimeFrames(Dictionary<string, object> payload)
		{
			// Each element needs id and value as strings, ischartable as a boolean, name and a
			// range array; a later element with the same name replaces an earlier one.
			ArrayList timeFrameSet = payload[TIMEFRAMESET] as ArrayList;

			// iterate every Timeframe element in the TimeFrameSet JSON element
			for (int i = 0; i < timeFrameSet.Count; i++)
			{
				Dictionary<string, object> timeFrameObj = timeFrameSet[i] as Dictionary<string, object>;

				int id = int.Parse(timeFrameObj["id"] as string);
				bool chartable = (bool)timeFrameObj["ischartable"];
				string name = timeFrameObj["name"] as string;
				// Only the first character of the value string is kept, so an empty string throws
				// IndexOutOfRangeException.
				char value = (timeFrameObj["value"] as string)[0];
				int[] range = JsonArrayToIntArray(timeFrameObj["range"]);

				myTimeFrames[name] = new FlexTimeFrame(id, chartable, name, value, range);
			}
		}

		private int[] JsonArrayToIntArray(object array)
		{
			ArrayList jsonArray = array as ArrayList;

			int[] value = new int[jsonArray.Count];
			for (int i = 0; i < jsonArray.Count; i++)
			{
				// Each element must be a string; numeric JSON values would give null from the cast
				// and make int.Parse throw.
				value[i] = int.Parse(jsonArray[i] as string);
			}

			return value;
		}

		private void LoadFieldsDictionary(Dictionary<string, string> initProps, Dictionary<string, object> payload)
		{
			ArrayList fldsDictJSON = payload[FIELDSDICTIONARY] as ArrayList;

			for (int i = 0; i < fldsDictJSON.Count; i++)
			{
				Dictionary<string, object> fldDictJSON = fldsDictJSON[i] as Dictionary<string, object>;

				int fldDictId = int.Parse(fldDictJSON["id"] as string);
				ArrayList fldsDescriptor = fldDictJSON["fields"] as ArrayList;

				// Dictionaries are stored by id, so two entries with the same id keep only the
				// later one.
				myFieldsDictionary[fldDictId] = new FlexFieldDictionary(fldDictId, CreateFieldDescription(fldsDescriptor));
			}

			// Runs after all dictionaries are read, so the creation pass can compare aggregation
			// priorities across every dictionary.
			InitializeTimeSeriesFields(initProps, myFieldsDictionary.Values);

			// Placeholder active fields queued by CreateNonExistingActiveField during field
			// creation are applied once, after all fields are built.
			StandardActiveFields.ApplyUnknownFields();
		}

		private List<FlexFieldDescription> CreateFieldDescription(ArrayList jsonFieldsDesc)
		{
			List<FlexFieldDescription> result = new List<FlexFieldDescription>(jsonFieldsDesc.Count);

			for (int i = 0; i < jsonFieldsDesc.Count; i++)
			{
				Dictionary<string, object> fieldDesc = jsonFieldsDesc[i] as Dictionary<string, object>;

				FlexEnum.AggregationType aggType = FlexEnum.AggregationType.FromKey(fieldDesc["aggregationtype"] as string);
				FlexEnum.DataType dataType = FlexEnum.DataType.FromKey(fieldDesc["datatype"] as string);
				FlexEnum.FieldType fieldType = FlexEnum.FieldType.FromKey(fieldDesc["fieldtype"] as string);
				int id = int.Parse(fieldDesc["id"] as string);
				bool chartable = (bool)fieldDesc["ischartable"];
				// Names are lowercased and trimmed, so configuration keys matched against them
				// later (redefinitions, nondaily static fields, display names) must be lowercase
				// to match.
				string name = fieldDesc["name"].ToString().ToLowerInvariant().Trim();

				result.Add(new FlexFieldDescription(aggType, dataType, fieldType, id, chartable, name));
			}
			return result;
		}

		private void InitializeTimeSeriesFields(Dictionary<string, string> initProps, ICollection<FlexFieldDictionary> flexFieldsDictionary)
		{
			// Fields are created for every redefined name of every exchange at once; each exchange
			// later picks its own names in ExtractTimeSeriesFieldsFor.
			Dictionary<string, HashSet<string>> allRedefinitions = GetAllRedefinedInternalNames();
			List<FlexFieldDescription> nonDailyAndRedefinedFields = new List<FlexFieldDescription>();
			FlexFieldsData ext_flexFieldsData;

			foreach (FlexFieldDictionary fieldsDictionary in flexFieldsDictionary)
			{
				// First pass with isLazy true: cumulative.avg descriptions are collected as
				// postponed instead of built, so their child fields can reuse fields other
				// dictionaries register in this pass.
				ext_flexFieldsData = CreateTimeSeriesFields(initProps, fieldsDictionary, allRedefinitions, true);

				for (int i = 0; i < ext_flexFieldsData.fields.Count; i++)
				{
					TimeSeriesField fld = ext_flexFieldsData.fields[i];
					// fields and aggType are parallel lists filled pair by pair, so index i of one
					// matches index i of the other.
					FlexEnum.AggregationType aggType = ext_flexFieldsData.aggType[i];

					myInternalNameToFields[fld.InternalName] = fld;
					// Recorded after each dictionary, so a later dictionary's description is
					// skipped when an earlier one already produced that name with equal or higher
					// priority.
					myFlexFieldsLastAggType[fld.InternalName] = aggType;
				}
				foreach (TimeSeriesField specialField in ext_flexFieldsData.specialFields)
				{
					myInternalNameToSpecialField[specialField.InternalName] = specialField;
				}
				nonDailyAndRedefinedFields.AddRange(ext_flexFieldsData.postponedFields);
			}

			if (nonDailyAndRedefinedFields.Count == 0)
			{
				return;
			}

			// Second pass over all postponed descriptions as one dictionary with id -1 and isLazy
			// false; CreateFlexibleChildField reuses any _cumulative or _average field already in
			// the registry.
			ext_flexFieldsData = CreateTimeSeriesFields(initProps, new FlexFieldDictionary(-1, nonDailyAndRedefinedFields), allRedefinitions, false);
			foreach (TimeSeriesField fld in ext_flexFieldsData.fields)
			{
				// Only fields are registered here; this pass does not update
				// myFlexFieldsLastAggType or the special field map.
				myInternalNameToFields[fld.InternalName] = fld;
			}

			// Reached only when some description was postponed; names without a display name
			// accumulate in the static set until a debug log clears it.
			if (logger.DebugEnabled && ourFieldsWithoutAdditionalNames.Count > 0)
			{
				logger.debug("Don't have additional name for fields: " + string.Join(",", ourFieldsWithoutAdditionalNames));
				ourFieldsWithoutAdditionalNames.Clear();
			}
		}

		private FlexFieldsData CreateTimeSeriesFields(Dictionary<string, string> initProps, FlexFieldDictionary dictionary, IDictionary<string, HashSet<string>> redefinitions, bool isLazy)
		{
			FlexFieldsData flexFields = new FlexFieldsData();

			// Names listed under flex.staticfields.nondaily become non-static fields; every other
			// STATIC description becomes a static one.
			HashSet<string> dailyFields = JavaPropertiesExtensions.GetPropertyAsSet(initProps, "flex.staticfields.nondaily");

			foreach (FlexFieldDescription desc in dictionary.Fields)
			{
				// In the dictionary with id 9, the open, high and low names and their block_
				// variants are skipped, so those names can only come from other dictionaries.
				if ((dictionary.Id == 9) && (desc.Name.Equals("high") || desc.Name.Equals("open") || desc.Name.Equals("low") || desc.Name.Equals("block_open") || desc.Name.Equals("block_high") || desc.Name.Equals("block_low")))
				{
					continue;
				}
				// Example: if an earlier dictionary made "vol" with an aggregation of priority 3,
				// a description of "vol" with priority 3 or lower is skipped; one with priority 4
				// is built and replaces it.
				FlexEnum.AggregationType lastAgg = myFlexFieldsLastAggType.ContainsKey(desc.Name) ? myFlexFieldsLastAggType[desc.Name] : null;
				if ((lastAgg != null) && lastAgg.Priority >= desc.AggregationType.Priority)
				{
					continue;
				}

				string aggType = desc.AggregationType.Key;
				switch (aggType)
				{
					// Each case builds the field under the description name and again under every
					// redefined name; any aggregation key not listed builds nothing.
					case "range":
						CreateBarPlotField(desc, desc.Name, flexFields);
						if (redefinitions.ContainsKey(desc.Name))
						{
							foreach (string redefinition in redefinitions[desc.Name])
							{
								CreateBarPlotField(desc, redefinition, flexFields);
							}
						}
						break;
					case "ohla":
						CreateBarPlotField(desc, desc.Name, flexFields);
						if (redefinitions.ContainsKey(desc.Name))
						{
							foreach (string redefinition in redefinitions[desc.Name])
							{
								CreateBarPlotField(desc, redefinition, flexFields);
							}
						}
						break;
					case "cumulative":
						CreateSingleValueField(desc, desc.Name, false, flexFields);
						if (redefinitions.ContainsKey(desc.Name))
						{
							foreach (string redefinition in redefinitions[desc.Name])
							{
								CreateSingleValueField(desc, redefinition, false, flexFields);
							}
						}
						break;
					case "cumulative.avg":
						// Postponed in the first pass only; the second pass calls this method with
						// isLazy false and builds them.
						if (isLazy)
						{
							flexFields.postponedFields.Add(desc);
						}
						else
						{
							CreateCumulativeAverageField(desc, desc.Name, flexFields);
							if (redefinitions.ContainsKey(desc.Name))
							{
								foreach (string redefinition in redefinitions[desc.Name])
								{
									CreateCumulativeAverageField(desc, redefinition, flexFields);
								}
							}
						}
						break;
					case "lastvalue":
						CreateSingleValueField(desc, desc.Name, false, flexFields);
						if (redefinitions.ContainsKey(desc.Name))
						{
							foreach (string redefinition in redefinitions[desc.Name])
							{
								CreateSingleValueField(desc, redefinition, false, flexFields);
							}
						}
						break;
					case "min":
					case "max":
					case "average":
						CreateSingleValueField(desc, desc.Name, false, flexFields);
						if (redefinitions.ContainsKey(desc.Name))
						{
							foreach (string redefinition in redefinitions[desc.Name])
							{
								CreateSingleValueField(desc, redefinition, false, flexFields);
							}
						}
						break;
					case "":
						// TIMESERIESREF descriptions ignore redefinitions and are built once under
						// the description name; other field types in this case build nothing.
						if (desc.FieldType == FlexEnum.FieldType.TIMESERIESREF)
						{
							CreateTimeSeriesRefField(desc, flexFields);
						}
						else if (desc.FieldType == FlexEnum.FieldType.STATIC)
						{
							// isStatic is true unless the name appears in the nondaily property
							// set; a redefined name is checked on its own, not through the
							// original name.
							CreateSingleValueField(desc, desc.Name, !dailyFields.Contains(desc.Name), flexFields);
							if (redefinitions.ContainsKey(desc.Name))
							{
								foreach (string redefinition in redefinitions[desc.Name])
								{
									CreateSingleValueField(desc, redefinition, !dailyFields.Contains(redefinition), flexFields);
								}
							}
						}
						else if (desc.FieldType == FlexEnum.FieldType.INFORMATION)
						{
							CreateInformationalField(desc, desc.Name, flexFields);
							if (redefinitions.ContainsKey(desc.Name))
							{
								foreach (string redefinition in redefinitions[desc.Name])
								{
									CreateInformationalField(desc, redefinition, flexFields);
								}
							}
						}
						break;
				}
			}

			return flexFields;
		}

		private void CreateBarPlotField(FlexFieldDescription desc, string maybeRedefinedInternalName, FlexFieldsData result)
		{
			// Open, high and low may get their own active fields from the range mapping; the
			// fourth child and the parent share af.
			ActiveField af = CreateNonExistingActiveField(desc, maybeRedefinedInternalName);
			string displayName = CheckForAdditionalFieldName(maybeRedefinedInternalName);
			Type type = CheckFieldCompatibility(desc.DataType.Type, af);

			// Example for "price" with OHLA aggregation: children price_open, price_high,
			// price_low and price_average, then parent price; any other aggregation ends with
			// price_close.
			string fldIntId = maybeRedefinedInternalName + "_open";
			// Each child takes the next ORDINAL, so starting at 100000 the four children get
			// 100000 to 100003 and the parent 100004; ORDINAL is static and keeps growing across
			// parses.
			SpecialChildTimeSeriesField open = new SpecialChildTimeSeriesField((displayName + " Open"), type, ORDINAL++, true, GetRangeFieldComponentLRTActiveField(maybeRedefinedInternalName, "open", af), fldIntId, SpecialChildTimeSeriesField.EType.M_OPEN);

			result.fields.Add(open);
			result.aggType.Add(desc.AggregationType);

			fldIntId = maybeRedefinedInternalName + "_high";
			SpecialChildTimeSeriesField high = new SpecialChildTimeSeriesField(displayName + " High", type, ORDINAL++, true, GetRangeFieldComponentLRTActiveField(maybeRedefinedInternalName, "high", af), fldIntId, SpecialChildTimeSeriesField.EType.M_HIGH);
			result.fields.Add(high);
			result.aggType.Add(desc.AggregationType);

			fldIntId = maybeRedefinedInternalName + "_low";
			SpecialChildTimeSeriesField low = new SpecialChildTimeSeriesField(displayName + " Low", type, ORDINAL++, true, GetRangeFieldComponentLRTActiveField(maybeRedefinedInternalName, "low", af), fldIntId, SpecialChildTimeSeriesField.EType.M_LOW);
			result.fields.Add(low);
			result.aggType.Add(desc.AggregationType);

			fldIntId = maybeRedefinedInternalName + ((desc.AggregationType == FlexEnum.AggregationType.OHLA) ? "_average" : "_close");
			string ohlcDesc = displayName + ((desc.AggregationType == FlexEnum.AggregationType.OHLA) ? " Average" : " Close");
			SpecialChildTimeSeriesField.EType componentType = (desc.AggregationType == FlexEnum.AggregationType.OHLA) ? SpecialChildTimeSeriesField.EType.M_AVERAGE : SpecialChildTimeSeriesField.EType.M_CLOSE;
			SpecialChildTimeSeriesField ra = new SpecialChildTimeSeriesField(ohlcDesc, type, ORDINAL++, true, af, fldIntId, componentType);
			result.fields.Add(ra);
			result.aggType.Add(desc.AggregationType);

			fldIntId = maybeRedefinedInternalName;
			string extFldDesc = desc.Name;
			// The parent keeps the internal name, which may be redefined, while its external
			// description stays desc.Name, so a redefined field still maps to the source field.
			SpecialTimeSeriesField special = new SpecialTimeSeriesField(displayName, type, ORDINAL++, true, af, fldIntId, extFldDesc, new TimeSeriesField[] {open, high, low, ra});
			result.fields.Add(special);
			result.aggType.Add(desc.AggregationType);
			// Only bar plot parents go into the special field list that Parse publishes to
			// StandardFields.
			result.specialFields.Add(special);

			// Parents are linked after construction because the children must exist before the
			// parent that lists them.
			open.ParentField = special;
			high.ParentField = special;
			low.ParentField = special;
			ra.ParentField = special;
		}

		private void CreateCumulativeAverageField(FlexFieldDescription desc, string maybeRedefinedInternalName, FlexFieldsData result)
		{
			ActiveField af = CreateNonExistingActiveField(desc, maybeRedefinedInternalName);
			Type type = CheckFieldCompatibility(desc.DataType.Type, af);

			string fldIntId = maybeRedefinedInternalName + "_cumulative";
			// Children are registered with CUMULATIVE aggregation, ordinal -1 and their internal
			// name as display name, and are reused if the registry already has that name.
			TimeSeriesField cumulative = CreateFlexibleChildField(fldIntId, type, af, result);

			fldIntId = maybeRedefinedInternalName + "_average";
			TimeSeriesField average = CreateFlexibleChildField(fldIntId, type, af, result);

			fldIntId = maybeRedefinedInternalName;
			// The parent gets the parent's display name and takes both children plus the average
			// child as its last argument; it does not consume an ORDINAL.
			FlexibleTimeSeriesField flex = new FlexibleTimeSeriesField(CheckForAdditionalFieldName(fldIntId), type, true, af, fldIntId, desc.Name, new TimeSeriesField[] {cumulative, average}, average);
			result.fields.Add(flex);
			result.aggType.Add(desc.AggregationType);
		}

		private TimeSeriesField CreateFlexibleChildField(string intName, Type timeSeriesType, ActiveField defaultField, FlexFieldsData result)
		{
			// The check uses the registry from earlier passes only; a child created earlier in
			// this same call is not in it yet.
			if (!myInternalNameToFields.ContainsKey(intName))
			{
				TimeSeriesField flex = new TimeSeriesField(intName, timeSeriesType, -1, true, defaultField, intName);
				result.fields.Add(flex);
				result.aggType.Add(FlexEnum.AggregationType.CUMULATIVE);
				return flex;
			}
			return myInternalNameToFields[intName];
		}

		private void CreateSingleValueField(FlexFieldDescription desc, string maybeRedefinedInternalName, bool isStatic, FlexFieldsData result)
		{
			ActiveField af = CreateNonExistingActiveField(desc, maybeRedefinedInternalName);
			string displayName = CheckForAdditionalFieldName(maybeRedefinedInternalName);
			string extId = desc.Name;
			Type type = CheckFieldCompatibility(desc.DataType.Type, af);
			// Chartable comes from the description, and isStatic decides whether the field is
			// treated as static.
			TimeSeriesField fld = new TimeSeriesField(displayName, type, ORDINAL++, true, desc.Chartable, af, maybeRedefinedInternalName, extId, isStatic);
			result.fields.Add(fld);
			result.aggType.Add(desc.AggregationType);
		}

		private void CreateTimeSeriesRefField(FlexFieldDescription desc, FlexFieldsData result)
		{
			string extId = desc.Name;
			string displayName = CheckForAdditionalFieldName(extId);

			// No type check or redefinitions here: the type comes straight from the description
			// and the active field from LRTFieldsParser by LRT id.
			result.fields.Add(new TimeSeriesField(displayName, desc.DataType.Type, ORDINAL++, false, LRTFieldsParser.GetField(desc.LRTId), extId));
			result.aggType.Add(desc.AggregationType);
		}

		private void CreateInformationalField(FlexFieldDescription desc, string maybeRedefinedInternalName, FlexFieldsData result)
		{
			ActiveField af = CreateNonExistingActiveField(desc, maybeRedefinedInternalName);
			string displayName = CheckForAdditionalFieldName(maybeRedefinedInternalName);
			string extId = desc.Name;
			Type type = CheckFieldCompatibility(desc.DataType.Type, af);

			// Type is null only when neither the description nor the active field supplies one;
			// such a field is dropped and never marked informative.
			if (type == null)
			{
				return;
			}
			TimeSeriesField fld = new TimeSeriesField(displayName, type, ORDINAL++, true, desc.Chartable, af, maybeRedefinedInternalName, extId);
			result.fields.Add(fld);
			result.aggType.Add(desc.AggregationType);
			// Marks the field for IsInformativeField; ExtractTimeSeriesFieldsFor drops INFORMATION
			// fields for exchanges configured without them.
			myInformativeFields.Add(fld);
		}

		/// <summary>
		/// Make sure that if fieldType is DateTime or String, we use ActiveField with the same type.
		/// Otherwise, there is a big chance that JMAF would report Cast Exceptions.
		/// </summary>
		/// <param name="timeSeriesClass"> required time series field type. </param>
		/// <param name="activeField"> active field that requires double check. </param>
		/// <returns> type of child field. </returns>
		private static Type CheckFieldCompatibility(Type timeSeriesClass, ActiveField activeField)
		{
			if ((activeField != null))
			{
				Type type = activeField.Type;
				// Examples: active field string, description double gives string; active field
				// double, description int gives int; description type null gives the active field
				// type.
				if ((((type == typeof(string)) || (type == typeof(DateTime))) && (type != timeSeriesClass)) || (timeSeriesClass == null))
				{
					return type;
				}
			}

			// return the fieldType anywhere else
			return timeSeriesClass;
		}

		private static ActiveField CreateNonExistingActiveField(FlexFieldDescription desc, string internalName)
		{
			// Resolution order: configured mapping from SetTimeSeriesToActiveField keyed by the
			// possibly redefined name, then the LRT id of the description.
			ActiveField af = sTSFieldToSAField.ContainsKey(internalName) ? StandardActiveFields.GetActiveFieldForName(sTSFieldToSAField[internalName]) : LRTFieldsParser.GetField(desc.LRTId);
			string unknownAFName = (af != null) ? null : ("flex_unknown_active_field_" + desc.Name);
			// When nothing is found, a placeholder with id -1 is named after desc.Name even for
			// redefined names, so every redefinition of one description shares that name.
			StandardActiveField unknownAF = (af != null) ? null : new StandardActiveField(-1, unknownAFName, unknownAFName, desc.DataType.Type);
			StandardActiveFields.AppendUnknownField(unknownAF);
			return (af != null) ? af : unknownAF;
		}

		//  -------------------------------------------------------------------------

		private void LoadSessions(FlexDictionaryManager manager, Dictionary<string, object> payload)
		{
			HashSet<string> loadedOverriden = new HashSet<string>();

			ArrayList sessionsArray = payload[EXCHANGESESSION] as ArrayList;

			for (int i = 0; i < sessionsArray.Count; i++)
			{
				Dictionary<string, object> session = sessionsArray[i] as Dictionary<string, object>;

				string exgCode = session["exgcode"] as string;
				// A configured override replaces the dictionary's sessions for that exchange code;
				// its timezone, suffix and sessions are not read.
				if (ourOverriddenFlexSessions.ContainsKey(exgCode))
				{
					manager.PutFlexSession(ourOverriddenFlexSessions[exgCode]);
					loadedOverriden.Add(exgCode);
					continue;
				}
				string timeZone = session["timezone"] as string;
				string suffix = session["suffix"] as string;

				ArrayList timeSessions = session["sessions"] as ArrayList;
				// An unknown flex time zone name is logged and the machine's local time zone is
				// used instead.
				TimeZoneInfo eJSTimeZone = TimeZoneInfo.Local;
				if (ourFlexTimeZonesToTimeZones.ContainsKey(timeZone))
				{
					eJSTimeZone = ourFlexTimeZonesToTimeZones[timeZone];
				}
				else
				{
					logger.error("Time Zone not defined for name: " + timeZone);
				}

				// ConvertFrom throws on malformed times or day codes, and that exception leaves
				// Parse before exchanges load.
				TradingSession[] tradingSessions = ConvertFrom(timeSessions, eJSTimeZone);

				manager.PutFlexSession(new FlexSession(exgCode, suffix, eJSTimeZone, tradingSessions));
			}

			// Overrides for exchange codes absent from the dictionary are still registered after
			// the loop.
			foreach (string exch in ourOverriddenFlexSessions.Keys)
			{
				if (loadedOverriden.Contains(exch))
				{
					continue;
				}
				if (ourOverriddenFlexSessions.ContainsKey(exch))
				{
					manager.PutFlexSession(ourOverriddenFlexSessions[exch]);
				}
			}
		}

		private static Dictionary<string, TimeZoneInfo> InitializeTimeZones(JavaProperties initialProps)
		{
			Dictionary<string, TimeZoneInfo> result = new Dictionary<string, TimeZoneInfo>();

			Dictionary<string, TimeZoneInfo> mappedTimeZones = new Dictionary<string, TimeZoneInfo>();
			foreach (TimeZoneInfo tZone in TimeZoneInfo.GetSystemTimeZones())
			{
				// Keyed by the system time zone id, which is what the right side of each
				// configured pair must match.
				mappedTimeZones[tZone.Id] = tZone;
			}

			// use configured mapping if exist
			string[] defaultTimeZones = initialProps.ContainsKey("flex.nettimezonemap") ? initialProps.GetProperty("flex.nettimezonemap", null).Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries) : null;
			if (!((defaultTimeZones == null) || (defaultTimeZones.Length == 0)))
			{
				try
				{
					foreach (string timeZone in defaultTimeZones)
					{
						string[] keyValue = timeZone.Split(new char[] {'='}, StringSplitOptions.RemoveEmptyEntries);
						// Pairs without exactly one '=' part split are skipped.
						if (keyValue.Length == 2)
						{
							string flexTZ = keyValue[0];
							string netTZ = keyValue[1];
							// An id missing from the system list throws KeyNotFoundException,
							// which sends control to the default mapping below; pairs added before
							// it stay in the result.
							TimeZoneInfo netTimeZone = mappedTimeZones[netTZ];
							if (netTimeZone != null)
							{
								result[flexTZ] = netTimeZone;
							}
						}
					}
					// When configured pairs parse, only they are returned and none of the defaults
					// below are added.
					return result;
				}
				catch (Exception)
				{
				}
			}

			// use default mapping if exist (Windows ids; TZConvert finds them where the system names zones by IANA ids, as under Mono)
			result["Eastern"] = TimeZoneConverter.TZConvert.GetTimeZoneInfo("Eastern Standard Time");
			result["British"] = TimeZoneConverter.TZConvert.GetTimeZoneInfo("GMT Standard Time");
			result["Sydney"] = TimeZoneConverter.TZConvert.GetTimeZoneInfo("AUS Eastern Standard Time");
			result["W. Europe"] = TimeZoneConverter.TZConvert.GetTimeZoneInfo("W. Europe Standard Time");
			result["Brazil"] = TimeZoneConverter.TZConvert.GetTimeZoneInfo("E. South America Standard Time");
			result["Mountain"] = TimeZoneConverter.TZConvert.GetTimeZoneInfo("Mountain Standard Time");
			return result;
		}

		private static Dictionary<string, FlexSession> InitializeOverriddenFlexSessions(JavaProperties initialProps)
		{
			Dictionary<string, FlexSession> result = new Dictionary<string, FlexSession>();
			try
			{
				// Each entry is read as exchange,timezone,suffix,times, where times is a ';' list
				// of session@days items such as 0930 1600@M T W Th F.
				string overriddenSessions = JavaPropertiesExtensions.SafeGetString(initialProps, "flex.sessions", "");
				if (string.IsNullOrEmpty(overriddenSessions))
				{
					return result;
				}
				// Entries are separated by the pipe pattern passed here.
				string[] sessions = StringHelperClass.Split(overriddenSessions, "\\|", true);
				foreach (string sess in sessions)
				{
					string[] split = StringHelperClass.Split(sess, ",", true);
					string exchCode = split[0].Trim();
					// The time zone is a flex name looked up in the map the constructor built just
					// before this call.
					string timeZone = split[1].Trim();
					string suffix = split[2].Trim();
					string[] times = StringHelperClass.Split(split[3].Trim(), ";", true);

					// construct json array
					StringBuilder json = new StringBuilder();
					json.Append('[');
					for (int i = 0; i < times.Length; i++)
					{
						string[] stime = StringHelperClass.Split(times[i].Trim(), "@", true);
						json.Append('{').Append("\"session\":").Append('"').Append(stime[0]).Append('"').Append(',');
						json.Append("\"days\":").Append('"').Append(stime[1]).Append('"').Append('}');
						if (i < (times.Length - 1))
						{
							json.Append(',');
						}
					}
					json.Append(']');

					TradingSession[] tradingSessions = ConvertFrom(JSON.Instance.Parse(json.ToString()) as ArrayList, ourFlexTimeZonesToTimeZones[timeZone]);

					result[exchCode] = new FlexSession(exchCode, suffix, ourFlexTimeZonesToTimeZones[timeZone], tradingSessions);
				}
				return result;
			}
			catch (Exception)
			{
			}

			return result;
		}

		private static TradingSession[] ConvertFrom(ArrayList sessionsArray, TimeZoneInfo timeZone)
		{
			if (timeZone == null)
			{
				// A null time zone falls back to UTC.
				timeZone = TimeZoneInfo.Utc;
			}

			TradingSession[] sessions = new TradingSession[sessionsArray.Count];
			for (int i = 0; i < sessions.Length; i++)
			{
				Dictionary<string, object> jsonTimeSession = sessionsArray[i] as Dictionary<string, object>;

				// Split sessions into 2 parts---Start , End 
				string[] timeString = (jsonTimeSession["session"] as string).Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);

				// Times are HHMM integers, so 930 becomes 9 * 60 + 30 = 570 minutes and 1600
				// becomes 960.
				int startTime = int.Parse(timeString[0]);
				// Only -1 is rejected; other values pass through unchecked, and non-numeric text
				// throws from int.Parse.
				if (startTime == -1)
				{
					throw new Exception("Invalid start time: " + timeString[0]);
				}

				int endTime = int.Parse(timeString[1]);
				if (endTime == -1)
				{
					throw new Exception("Invalid end time: " + timeString[1]);
				}

				// convert from exact minutes
				int startMinute = ((startTime / 100) * 60) + (startTime % 100);
				int endMinute = ((endTime / 100) * 60) + (endTime % 100);

				// join the defined days
				string[] daysStr = (jsonTimeSession["days"] as string).Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
				// Example: "M W F" ORs the day bits of Monday, Wednesday and Friday into one map.
				int dayMap = CreateSessionDayMap(daysStr);

				sessions[i] = new TradingSession(dayMap, startMinute, endMinute);
			}

			return sessions;
		}

		private static DayOfWeek DayStrToDayCode(string dayStr)
		{
			switch (dayStr)
			{
				// Codes are case-sensitive, and Thursday and Sunday use two letters so they differ
				// from T and S.
				case "M":
					return DayOfWeek.Monday;
				case "T":
					return DayOfWeek.Tuesday;
				case "W":
					return DayOfWeek.Wednesday;
				case "Th":
					return DayOfWeek.Thursday;
				case "F":
					return DayOfWeek.Friday;
				case "S":
					return DayOfWeek.Saturday;
				case "Su":
					return DayOfWeek.Sunday;
				default:
					// Any other code throws; InitializeOverriddenFlexSessions swallows it, while
					// LoadSessions lets it leave Parse.
					throw new Exception("FlexDictionaryParser.dayStrToDayCode() -> Invalid day string code: " + dayStr);
			}
		}

		private static int CreateSessionDayMap(string[] days)
		{
			int daysMap = 0;
			foreach (string dayStr in days)
			{
				daysMap |= DayMap.GetDayAsBits((int) DayStrToDayCode(dayStr));
			}
			return daysMap;
		}

		//  -------------------------------------------------------------------------

		private void LoadExchanges(FlexDictionaryManager manager, Dictionary<string, object> payload)
		{
			ArrayList timeFrameSet = payload[EXCHANGES] as ArrayList;

			for (int i = 0; i < timeFrameSet.Count; i++)
			{
				Dictionary<string, object> jsonExchange = timeFrameSet[i] as Dictionary<string, object>;

				HashSet<string> exchangeSuffixes = new HashSet<string>();
				if (jsonExchange.ContainsKey("exchangesuffix"))
				{
					ArrayList exSuffixes = jsonExchange["exchangesuffix"] as ArrayList;
					for (int j = 0; j < exSuffixes.Count; j++)
					{
						exchangeSuffixes.Add(exSuffixes[j] as string);
					}
				}

				HashSet<string> exchangeCategories = new HashSet<string>();
				if (jsonExchange.ContainsKey("category"))
				{
					ArrayList categories = jsonExchange["category"] as ArrayList;
					for (int j = 0; j < categories.Count; j++)
					{
						exchangeCategories.Add(categories[j] as string);
					}
				}

				Dictionary<string, object> protocols = jsonExchange.ContainsKey("protocols") ? jsonExchange["protocols"] as Dictionary<string, object> : null;

				// Dictionary ids are strings in JSON; a missing key leaves null, which
				// ExtractTimeSeriesFields treats as an empty list.
				int[] fieldDicIds = jsonExchange.ContainsKey("fieldsdictionaryid") ? JsonArrayToIntArray(jsonExchange["fieldsdictionaryid"]) : null;

				int id = int.Parse(jsonExchange["id"] as string);
				string name = jsonExchange["name"] as string;
				int requestTimeout = int.Parse(jsonExchange["requesttimeout"] as string);
				// -1 marks no static dictionary; ExtractTimeSeriesFields only appends ids above
				// zero.
				int staticDicId = jsonExchange.ContainsKey("staticdictionaryid") ? int.Parse(jsonExchange["staticdictionaryid"] as string) : -1;

				// Exchanges named in SetExchangesNotSupportingInformationFields get no INFORMATION
				// fields in their field list.
				bool supportInfoFields = !ourExchangesNotSupportingInfoFields.Contains(name);
				// Redefinitions are looked up by exchange name, so a name differing in case or
				// spacing from the configured one gets no redefinitions.
				FlexFieldsData fieldsData = ExtractTimeSeriesFields(fieldDicIds, staticDicId, sFlexFieldsRedefinitions.ContainsKey(name) ? sFlexFieldsRedefinitions[name] : new Dictionary<string, string>(), supportInfoFields, protocols);
				FlexAggregationData aggData = TimeFramesToAggregations(jsonExchange, protocols);
				int[] blockedCategories = new int[0];
				if (protocols != null)
				{
					blockedCategories = protocols.ContainsKey("blockedcategories") ? JsonArrayToIntArray(protocols["blockedcategories"] as ArrayList) : blockedCategories;
				}
				string[] symbolRegex = jsonExchange.ContainsKey("symbolregex") ? JsonArrayToStringArray(jsonExchange["symbolregex"] as ArrayList) : null;

				// Per-exchange daily information fields from SetDailyTypeInformationFields, or an
				// empty set when the exchange has none.
				HashSet<string> username2InfoFields = ourDailyTypeInformationFields.ContainsKey(name) ? ourDailyTypeInformationFields[name] : new HashSet<string>();

				manager.AddExchange(new FlexExchange(myInitProps, id, name, requestTimeout, exchangeSuffixes, exchangeCategories, fieldsData, aggData, symbolRegex, blockedCategories, ourMetaDataSupportedExchanges.Contains(name), supportInfoFields, username2InfoFields, sFlexParserAdditionalInfoConfig, sRealTimeUpdateStatusReadConfig));
			}
		}

		private FlexAggregationData TimeFramesToAggregations(Dictionary<string, object> jsonExchange, Dictionary<string, object> protocol)
		{
			// Built on each call because the exchange lists time frames by id while myTimeFrames
			// is keyed by name.
			Dictionary<int, FlexTimeFrame> fexTimeFramesById = new Dictionary<int, FlexTimeFrame>();
			foreach (KeyValuePair<string, FlexTimeFrame> entry in myTimeFrames)
			{
				fexTimeFramesById[entry.Value.Id] = entry.Value;
			}

			int[] legacyproTimeframesIds = new int[0];
			if (protocol != null)
			{
				Dictionary<string, object> legacy = protocol.ContainsKey("legacy") ? protocol["legacy"] as Dictionary<string, object> : null;
				legacyproTimeframesIds = (legacy != null) && legacy.ContainsKey("timeframesetids") ? JsonArrayToIntArray(legacy["timeframesetids"]) : legacyproTimeframesIds;
			}

			FlexAggregationData result = new FlexAggregationData();
			// Exchanges without a timeframesetid list get ids 1 to 7.
			foreach (int tfID in (jsonExchange.ContainsKey("timeframesetid") ? JsonArrayToIntArray(jsonExchange["timeframesetid"]) : new int[] {1, 2, 3, 4, 5, 6, 7}))
			{
				// The name goes back through GetTimeFrame, so name mapping applies; ids unknown to
				// the dictionary are skipped.
				Aggregation agg = fexTimeFramesById.ContainsKey(tfID) ? GetTimeFrame(fexTimeFramesById[tfID].Name).ToNativeAggregation() : null;
				if (agg != null)
				{
					result.myAvailableAggregations.Add(agg);
					// Legacy aggregations are always a subset of the available ones, kept in the
					// exchange's time frame order.
					if (legacyproTimeframesIds.Length > 0)
					{
						if (Array.IndexOf(legacyproTimeframesIds, tfID) >= 0)
						{
							result.myLegacyProtocolAggregations.Add(agg);
						}
					}
				}
			}

			return result;
		}

		private string[] JsonArrayToStringArray(ArrayList jsonArray)
		{
			// Every element must be a string, otherwise Cast throws InvalidCastException.
			return jsonArray.Cast<string>().ToArray();
		}

		private Dictionary<FlexEnum.FieldTimeResolution, HashSet<int>> CreateFieldsTimeResolution(ArrayList jsonArray)
		{
			Dictionary<FlexEnum.FieldTimeResolution, HashSet<int>> result = new Dictionary<FlexEnum.FieldTimeResolution, HashSet<int>>();

			for (int i = 0; i < jsonArray.Count; i++)
			{
				Dictionary<string, object> jsonObject = jsonArray[i] as Dictionary<string, object>;
				// Entries lacking id or timeresolution, or whose resolution text FromString cannot
				// read, are skipped.
				if (jsonObject.ContainsKey("id") && jsonObject.ContainsKey("timeresolution"))
				{
					int id = int.Parse(jsonObject["id"].ToString());
					FlexEnum.FieldTimeResolution timeRes = null;
					try
					{
						timeRes = FlexEnum.FieldTimeResolution.FromString(jsonObject["timeresolution"].ToString());
					}
					catch (Exception)
					{
					}
					if (timeRes == null)
					{
						continue;
					}
					HashSet<int> ids = result.ContainsKey(timeRes) ? result[timeRes] : null;
					if (ids == null)
					{
						ids = new HashSet<int>();
						result[timeRes] = ids;
					}
					// Groups dictionary ids by resolution, so two entries with the same resolution
					// and ids 3 and 5 give one set {3, 5}.
					ids.Add(id);
				}
			}

			return result;
		}

		private FlexFieldsData ExtractTimeSeriesFields(int[] fldsDictIds, int staticFldDictId, IDictionary<string, string> redefinition, bool infoFieldsSupported, Dictionary<string, object> protocols)
		{
			FlexFieldsData result = new FlexFieldsData();

			Dictionary<FlexEnum.FieldTimeResolution, HashSet<int>> timeResolutionToFldDictIds = null;
			if ((protocols != null) && protocols.ContainsKey("timeresolutionforfields"))
			{
				timeResolutionToFldDictIds = CreateFieldsTimeResolution(protocols["timeresolutionforfields"] as ArrayList);
			}

			if (fldsDictIds == null)
			{
				fldsDictIds = new int[0];
			}

			// Example: fieldsdictionaryid [2, 5] with static dictionary 8 gives [2, 5, 8]; the
			// static dictionary always comes last.
			int[] fldsDictionaryIds = new int[fldsDictIds.Length + ((staticFldDictId > 0) ? 1 : 0)];
			Array.Copy(fldsDictIds, 0, fldsDictionaryIds, 0, fldsDictIds.Length);
			if (staticFldDictId > 0)
			{
				fldsDictionaryIds[fldsDictionaryIds.Length - 1] = staticFldDictId;
			}

			foreach (int fldsDictId in fldsDictionaryIds)
			{
				FlexFieldDictionary dictionary = myFieldsDictionary.ContainsKey(fldsDictId) ? myFieldsDictionary[fldsDictId] : null;
				if (dictionary != null)
				{
					FlexFieldsData ext_flexFieldsData = ExtractTimeSeriesFieldsFor(dictionary, redefinition, infoFieldsSupported);
					result.fields.AddRange(ext_flexFieldsData.fields);
					result.aggType.AddRange(ext_flexFieldsData.aggType);
					result.timeSeriesReferenceFields.AddRange(ext_flexFieldsData.timeSeriesReferenceFields);

					if (timeResolutionToFldDictIds != null)
					{
						foreach (FlexEnum.FieldTimeResolution timeRes in timeResolutionToFldDictIds.Keys)
						{
							// Every non-reference field of the dictionary joins the set of the
							// first resolution found listing its id; break stops it joining a
							// second one.
							if (timeResolutionToFldDictIds[timeRes].Contains(dictionary.Id))
							{
								HashSet<TimeSeriesField> fldsSet = null;
								if (result.timeResolutionToFields.ContainsKey(timeRes))
								{
									fldsSet = result.timeResolutionToFields[timeRes];
								}
								else
								{
									fldsSet = new HashSet<TimeSeriesField>();
									result.timeResolutionToFields[timeRes] = fldsSet;
								}
								fldsSet.UnionWith(ext_flexFieldsData.fields);
								break;
							}
						}
					}
				}
				else if (fldsDictId >= 0)
				{
					logger.error("extractTimeSeriesFields() -> Fields dictionary not found for field ID: " + fldsDictId.ToString());
				}
			}

			return result;
		}

		private FlexFieldsData ExtractTimeSeriesFieldsFor(FlexFieldDictionary dictionary, IDictionary<string, string> redefinition, bool infoFieldsSupported)
		{
			FlexFieldsData result = new FlexFieldsData();

			foreach (FlexFieldDescription desc in dictionary.Fields)
			{
				// Exchange redefinitions pick the internal name created for this exchange in the
				// first pass; for bar plot fields the registry returns the special parent.
				string realName = redefinition.ContainsKey(desc.Name) ? redefinition[desc.Name] : desc.Name;
				TimeSeriesField tsField = myInternalNameToFields.ContainsKey(realName) ? myInternalNameToFields[realName] : null;
				if (tsField == null)
				{
					logger.error("extractTimeSeriesFieldsFor() -> Field not found: " + desc.Name + ", dictionary: " + dictionary.Id.ToString());
				}
				else if (desc.FieldType != FlexEnum.FieldType.INFORMATION || infoFieldsSupported)
				{
					if (desc.FieldType == FlexEnum.FieldType.TIMESERIESREF)
					{
						result.timeSeriesReferenceFields.Add(tsField);
					}
					else
					{
						result.fields.Add(tsField);
						// NONE is reported as LAST_VALUE, so every non-reference field carries a
						// real aggregation type.
						result.aggType.Add((desc.AggregationType == FlexEnum.AggregationType.NONE) ? FlexEnum.AggregationType.LAST_VALUE : desc.AggregationType);
					}
				}
			}
			return result;
		}

		protected internal static void InitializeFlexFieldsRedefinitionMapping(string redefinitionProp, string timeSerToRecAdd)
		{
			// Both maps are rebuilt from scratch on every call.
			sFlexFieldsRedefinitions.Clear();
			sRangeFlexTSFieldToLRTActiveRecord.Clear();

			// Expected format is exchanges@@@field,newName;field,newName separated by "###", for
			// example NYSE,AMEX@@@last,last_us###LSE@@@last,last_uk.
			string[] allDefinitions = StringHelperClass.Split(redefinitionProp.Trim(), "###", true);
			foreach (string def in allDefinitions)
			{
				if (string.IsNullOrWhiteSpace(def))
				{
					continue;
				}
				string[] parts = StringHelperClass.Split(def.Trim(), "@@@", true);

				// prepare inner redefinitions
				IDictionary<string, string> redefinitions = new Dictionary<string, string>();
				string[] innerParts = StringHelperClass.Split(parts[1].Trim(), ";", true);
				foreach (string p in innerParts)
				{
					string[] keyToVal = StringHelperClass.Split(p.Trim(), ",", true);
					if (keyToVal.Length == 2)
					{
						string fld = keyToVal[0].Trim();
						string redefinition = keyToVal[1].Trim();
						// Within one definition a later pair for the same field wins; pairs
						// without exactly one comma are skipped.
						redefinitions[fld] = redefinition;
					}
				}

				// prepare for all exchanges
				foreach (string exchange in StringHelperClass.Split(parts[0].Trim(), ",", true))
				{
					Dictionary<string, string> current;
					if (sFlexFieldsRedefinitions.ContainsKey(exchange.Trim()))
					{
						current = sFlexFieldsRedefinitions[exchange.Trim()];
					}
					else
					{
						current = new Dictionary<string, string>();
						sFlexFieldsRedefinitions[exchange.Trim()] = current;
					}

					foreach (KeyValuePair<string, string> entry in redefinitions)
					{
						// Definitions for the same exchange merge, with later definitions
						// overriding earlier ones per field.
						current[entry.Key] = entry.Value;
					}
				}

				// Parsed inside the definitions loop, so this mapping is filled only when at least
				// one non-blank definition exists; repeated passes keep keys already stored.
				string[] tsFieldsToRA = StringHelperClass.Split(timeSerToRecAdd.Trim(), ";", true);
				foreach (string entry in tsFieldsToRA)
				{
					string[] kayToActiveFieldsIds = StringHelperClass.Split(entry.Trim(), ",", true);
					string key = kayToActiveFieldsIds[0].Trim();
					int[] afIDs = sRangeFlexTSFieldToLRTActiveRecord.ContainsKey(key) ? sRangeFlexTSFieldToLRTActiveRecord[key] : null;
					if (afIDs == null)
					{
						afIDs = new int[3];
						// Up to three ids are read in open, high, low order; extras are ignored.
						// Example: "price,10,x" gives [10, -1, 0], since unset slots stay 0 and
						// non-numeric ones become -1.
						for (int i = 1, j = 0; (i < kayToActiveFieldsIds.Length) && (j < afIDs.Length); i++, j++)
						{
							if (!int.TryParse(kayToActiveFieldsIds[i].Trim(), out afIDs[j]))
							{
								afIDs[j] = -1;
							}
						}
						sRangeFlexTSFieldToLRTActiveRecord[key] = afIDs;
					}
				}
			}
		}

		protected internal static void InitializeAdditionalFieldNames(string fieldProps)
		{
			if (string.IsNullOrWhiteSpace(fieldProps))
			{
				return;
			}
			// Expected format is field,Display Name;field2,Other Name; the map is not cleared, so
			// repeated calls add to it.
			string[] pairs = StringHelperClass.Split(fieldProps.Trim(), ";", true);
			if (pairs.Length == 0)
			{
				return;
			}

			foreach (string p in pairs)
			{
				string[] pair = StringHelperClass.Split(p.Trim(), ",", true);
				string fieldName = pair[0].Trim();
				// Everything after the first comma is joined back with commas, so a display name
				// may itself contain commas.
				string additionalName = string.Join(",", pair.Skip(1)).Trim();
				if (sAdditionalFieldsNames.ContainsKey(fieldName))
				{
					logger.debug("Found duplicate field name definition for " + fieldName + " : got " + additionalName + ", had " + sAdditionalFieldsNames[fieldName]);
				}
				// A duplicate field is logged at debug level and the later name wins.
				sAdditionalFieldsNames[fieldName] = additionalName;
			}
		}

		protected internal static IDictionary<string, Dictionary<string, string>> FlexFieldsRedefinitions
		{
			get
			{
				return sFlexFieldsRedefinitions;
			}
		}

		private static Dictionary<string, HashSet<string>> GetAllRedefinedInternalNames()
		{
			Dictionary<string, HashSet<string>> result = new Dictionary<string, HashSet<string>>();
			// Example: exchange A maps last to last_a and B maps last to last_b, giving last with
			// the set {last_a, last_b}.
			foreach (KeyValuePair<string, Dictionary<string, string>> rec in sFlexFieldsRedefinitions)
			{
				foreach (KeyValuePair<string, string> pair in rec.Value)
				{
					if (!result.ContainsKey(pair.Key))
					{
						result[pair.Key] = new HashSet<string>();
					}
					result[pair.Key].Add(pair.Value);
				}
			}
			return result;
		}

		private static ActiveField GetRangeFieldComponentLRTActiveField(string rangeFieldInternalName, string component, ActiveField defaultField)
		{
			// Keyed by the possibly redefined internal name, so a redefined range field needs its
			// own entry to get component active fields.
			if (!sRangeFlexTSFieldToLRTActiveRecord.ContainsKey(rangeFieldInternalName))
			{
				return defaultField;
			}

			int[] afIds = sRangeFlexTSFieldToLRTActiveRecord[rangeFieldInternalName];
			// Slots 0, 1 and 2 hold the open, high and low ids; any other component keeps the
			// default field.
			if ("open".Equals(component, StringComparison.CurrentCultureIgnoreCase))
			{
				return LRTFieldsParser.GetField(afIds[0]);
			}
			if ("high".Equals(component, StringComparison.CurrentCultureIgnoreCase))
			{
				return LRTFieldsParser.GetField(afIds[1]);
			}
			if ("low".Equals(component, StringComparison.CurrentCultureIgnoreCase))
			{
				return LRTFieldsParser.GetField(afIds[2]);
			}
			return defaultField;
		}

		private static string CheckForAdditionalFieldName(string fieldId)
		{
			if (sAdditionalFieldsNames.ContainsKey(fieldId))
			{
				return sAdditionalFieldsNames[fieldId];
			}
			// Misses are collected for the debug log in InitializeTimeSeriesFields, and the
			// internal name becomes the display name.
			ourFieldsWithoutAdditionalNames.Add(fieldId);
			return fieldId;
		}

		//  -------------------------------------------------------------------------

		internal static void SetExchangesNotSupportingInformationFields(string confProp)
		{
			// Entries are only added, never removed, so repeated calls accumulate exchanges.
			foreach (string exch in confProp.Trim().Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries))
			{
				ourExchangesNotSupportingInfoFields.Add(exch.Trim());
			}
		}

		internal static void SetDailyTypeInformationFields(string dailyTypeInfoFields)
		{
			if (string.IsNullOrWhiteSpace(dailyTypeInfoFields))
			{
				return;
			}
			string[] exchanges = dailyTypeInfoFields.Trim().Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string exch in exchanges)
			{
				// Expected format is exch1,exch2@@@field1,field2 separated by ';'; every listed
				// exchange gets the union of all its fields.
				string[] exchAndFields = exch.Trim().Split(new string[] {"@@@"}, StringSplitOptions.RemoveEmptyEntries);
				HashSet<string> dailyFields = new HashSet<string>(exchAndFields[1].Trim().Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries));
				foreach (string exchange in exchAndFields[0].Trim().Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries))
				{
					HashSet<string> existing = ourDailyTypeInformationFields.ContainsKey(exchange) ? ourDailyTypeInformationFields[exchange] : null;
					if (existing == null)
					{
						existing = new HashSet<string>();
						ourDailyTypeInformationFields[exchange] = existing;
					}
					existing.UnionWith(dailyFields);
				}
			}
		}

		protected internal static void SetTimeSeriesToActiveField(string tFieldToAField)
		{
			if (string.IsNullOrWhiteSpace(tFieldToAField))
			{
				return;
			}
			// Cleared only for non-blank input, so a blank call keeps the previous mapping.
			sTSFieldToSAField.Clear();
			foreach (string mapping in tFieldToAField.Trim().Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] split = mapping.Trim().Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
				// Each entry is timeSeriesName,activeFieldName; a later entry for the same name
				// wins.
				sTSFieldToSAField[split[0]] = split[1];
			}
		}

		protected internal static void SetRealTimeUpdateStatusReadConfiguration(string config)
		{
			sRealTimeUpdateStatusReadConfig.Clear();
			if (string.IsNullOrEmpty(config))
			{
				return;
			}

			try
			{
				// Expected is a JSON object mapping exchange names to arrays of strings; a parse
				// failure is swallowed, leaving the map cleared or partly filled.
				Dictionary<string, object> json = JSON.Instance.Parse(config) as Dictionary<string, object>;
				foreach (string exch in json.Keys)
				{
					ArrayList jsonArray = json[exch] as ArrayList;
					// An empty array still registers the exchange with an empty set, so its
					// presence in the map can be checked separately from its contents.
					if (jsonArray.Count == 0)
					{
						if (!sRealTimeUpdateStatusReadConfig.ContainsKey(exch))
						{
							sRealTimeUpdateStatusReadConfig[exch] = new HashSet<string>();
						}
					}
					else
					{
						HashSet<string> set = null;
						if (sRealTimeUpdateStatusReadConfig.ContainsKey(exch))
						{
							set = sRealTimeUpdateStatusReadConfig[exch];
						}
						else
						{
							set = new HashSet<string>();
							sRealTimeUpdateStatusReadConfig[exch] = set;
						}

						for (int i = 0; i < jsonArray.Count; i++)
						{
							set.Add(jsonArray[i] as string);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		protected internal static void SetFlexParserAdditionalInfoConfiguration(string config)
		{
			try
			{
				// A result that is not a JSON array becomes null; a parse exception keeps the
				// previous value and only logs a warning.
				sFlexParserAdditionalInfoConfig = JSON.Instance.Parse(config) as ArrayList;
			}
			catch (Exception e)
			{
				logger.warn("FlexDictionaryParser.setFlexParserAdditionalInfoConfiguration() -> Error: " + e.Message);
			}
		}

		public static void SetExchangesAdditionalConfiguration(string config)
		{
			FlexExchangesAdditionalConfiguration.Instance.Initialize().LoadConfiguration(config);
		}

		public static TimeZoneInfo FlexTimeZoneForTimeZone(string timeZone)
		{
			// Reads the map the constructor builds; unknown names give UTC instead of null.
			if (ourFlexTimeZonesToTimeZones.ContainsKey(timeZone))
			{
				return ourFlexTimeZonesToTimeZones[timeZone];
			}
			return TimeZoneInfo.Utc;
		}

		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(FlexDictionaryParser));

		private Dictionary<string, FlexTimeFrame> myTimeFrames;

		private Dictionary<int, FlexFieldDictionary> myFieldsDictionary;

		private Dictionary<string, TimeSeriesField> myInternalNameToFields;

		private Dictionary<string, TimeSeriesField> myInternalNameToSpecialField;

		/// <summary>
		/// Holds the aggregation of the last field stored per internal name during the first pass;
		/// CreateTimeSeriesFields compares priorities against it.
		/// </summary>
		private Dictionary<string, FlexEnum.AggregationType> myFlexFieldsLastAggType;

		private HashSet<TimeSeriesField> myInformativeFields;

		/// <summary>
		/// Keep track about fields without proper name.
		/// </summary>
		private static HashSet<string> ourFieldsWithoutAdditionalNames = new HashSet<string>();

		private static string HEADER = "header";
		private static string PAYLOAD = "payload";
		private static string EXCHANGES = "exchanges";
		private static string TIMEFRAMESET = "timeframeset";
		private static string FIELDSDICTIONARY = "fieldsdictionary";
		private static string EXCHANGESESSION = "exchangesession";

		/// <summary>
		/// Shared by every instance and never reset, so each field built in the process gets a
		/// distinct increasing ordinal, except flexible parents and children.
		/// </summary>
		private static int ORDINAL = 100000;

		/// <summary>
		/// Mapping of <i>internal_name</i> to <i>additional_name</i>.
		/// </summary>
		private static readonly Dictionary<string, string> sAdditionalFieldsNames = new Dictionary<string, string>();

		/// <summary>
		/// Exchanges that do not support information fields.
		/// </summary>
		private static HashSet<string> ourExchangesNotSupportingInfoFields = new HashSet<string>();

		/// <summary>
		/// Define exchanges and name of the information messages that should be treated as daily/slow.
		/// </summary>
		private static Dictionary<string, HashSet<string>> ourDailyTypeInformationFields = new Dictionary<string, HashSet<string>>();

		/// <summary>
		/// Mapping of time series field internal name to standard active field name.
		/// </summary>
		private static readonly Dictionary<string, string> sTSFieldToSAField = new Dictionary<string, string>();

		private JavaProperties myInitProps;

		/// <summary>
		/// Keyed by the time zone names used in the dictionary's sessions and in flex.sessions.
		/// </summary>
		private static Dictionary<string, TimeZoneInfo> ourFlexTimeZonesToTimeZones;
		private static Dictionary<string, FlexSession> ourOverriddenFlexSessions;

		/// <summary>
		/// Field redefinitions per exchange.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<string, string>> sFlexFieldsRedefinitions = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>
		/// Mapping of <code>flex internal field name</code> -> <i>open, high, low [LRT.ID]</i>
		/// <p>
		/// This is used to redefine existing <code>ActiveField</code> of the range field components.
		/// </summary>
		private static readonly Dictionary<string, int[]> sRangeFlexTSFieldToLRTActiveRecord = new Dictionary<string, int[]>();

		/// <summary>
		/// Exchanges that support metadata nodes.
		/// </summary>
		private static HashSet<string> ourMetaDataSupportedExchanges;

		/// <summary>
		/// Passed unchanged to every FlexExchange; stays null until
		/// SetFlexParserAdditionalInfoConfiguration parses an array.
		/// </summary>
		private static System.Collections.ArrayList sFlexParserAdditionalInfoConfig = null;

		/// <summary>
		/// Exchange name to string set, passed unchanged to every FlexExchange; an empty set still
		/// marks the exchange as configured.
		/// </summary>
		private static readonly Dictionary<string, HashSet<string>> sRealTimeUpdateStatusReadConfig = new Dictionary<string, HashSet<string>>();
	}
}
