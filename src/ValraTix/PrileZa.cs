/*
 * Holds one alias definition: symbol name, category, description, data source and report
 * label/value pairs, plain and ZE observation lists, attribute selections, date range and
 * interval. Save and Load round-trip it through a flat string dictionary under a caller-chosen key
 * prefix. Load ends with UpdatePath, which rebuilds the display path and the source/report key.
 * CreateFields and the default-field properties use that key with the kit's RalraVel manager. Data
 * requests, listeners, min/max dates and aggregation mapping are forwarded to the
 * PrileZaDownloader created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using RecordField = DalleZo.Avalanche.RecordSuite.RecordField;
using CommonUtility;

namespace ValraTix
{
	public class PrileZa
	{
		/// <summary>
		/// Shared by every instance; CreateFields adds one to it each time it has to build a new
		/// time series field.
		/// </summary>
		protected internal static int myORDINAL_START = 1000000;

		protected JalriVia myKit;

		private String mySymbolName;
		private String myCategory;
		private String myDescription;
		private StringBuilder myPath;
		private LabelValue myDataSource;
		private LabelValue myDataReport;
		private String mySrcRepKey;
		private List<LabelValue> myListOfObservations;
		private List<ZEObservation> myListOfZEObservations;
		private Dictionary<LabelValue, string> myAttributes;
		private String myDefaultObservationID;
		private DateTime? myDateFrom;
		private DateTime? myDateTo;
		private DorriRo.interval? myInterval;

		protected internal PrileZaDownloader myDownloader;

		/// <summary>
		/// Source and report start null, so DataSource and DataReport must be set before
		/// UpdatePath, Save or the copy constructor dereference them.
		/// </summary>
		public PrileZa(JalriVia kit)
		{
			myKit = kit;
			mySymbolName = myCategory = myDescription = "";
			myPath = new StringBuilder();
			myDataSource = myDataReport = null;
			mySrcRepKey = null;
			myListOfObservations = new List<LabelValue>();
			myListOfZEObservations = new List<ZEObservation>();
			myAttributes = new Dictionary<LabelValue, string>();
			myDateTo = myDateFrom = null;
			myInterval = null;
			// CreateAliasDownloader is virtual and runs from the base constructor, so an override
			// executes before a derived class's own constructor body.
			myDownloader = CreateAliasDownloader();
		}

		/// <summary>
		/// Copies another alias but leaves the symbol name empty, so the copy does not clash with
		/// the original by name. Source, report, observations and the path builder are copied.
		/// </summary>
		public PrileZa(PrileZa alias) : this(alias.myKit)
		{
			mySymbolName = "";
			myCategory = alias.myCategory;
			myDescription = alias.myDescription;
			// A fresh builder means a later UpdatePath on the copy cannot change the original's
			// path text.
			myPath = new StringBuilder(alias.myPath.ToString());
			myDataSource = alias.myDataSource.Clone();
			myDataReport = alias.myDataReport.Clone();
			mySrcRepKey = alias.mySrcRepKey;
			foreach (LabelValue observation in alias.myListOfObservations)
			{
				myListOfObservations.Add(observation.Clone());
			}
			foreach (ZEObservation zeObservation in alias.myListOfZEObservations)
			{
				// Each ZE observation goes through its copy constructor, so the copy gets its own
				// observation objects.
				myListOfZEObservations.Add(new ZEObservation(zeObservation));
			}
			foreach (LabelValue attr in alias.myAttributes.Keys)
			{
				// Values are copied into the copy's own dictionary, but the keys are the same
				// LabelValue instances as in the original.
				myAttributes[attr] = alias.myAttributes[attr];
			}
			myDefaultObservationID = alias.myDefaultObservationID;
			myDateFrom = alias.myDateFrom;
			myDateTo = alias.myDateTo;
			myInterval = alias.myInterval;
		}
		public virtual String SymbolName
		{
			get
			{
				return mySymbolName;
			}
			set
			{
				mySymbolName = value;
			}
		}
		public virtual String Category
		{
			get
			{
				return myCategory;
			}
			set
			{
				myCategory = value;
			}
		}
		/// <summary>
		/// Falls back to a fixed label for null, empty or whitespace-only categories, e.g. "  "
		/// reads as "Undefined Category".
		/// </summary>
		public virtual String CategoryUndefined
		{
			get
			{
				if (myCategory != null && !"".Equals(myCategory.Trim()))
				{
					return myCategory;
				}
				return "Undefined Category";
			}
		}
		public virtual String Description
		{
			get
			{
				return myDescription;
			}
			set
			{
				myDescription = value;
			}
		}
		public virtual LabelValue DataSource
		{
			get
			{
				return myDataSource;
			}
			set
			{
				myDataSource = value;
			}
		}

		public virtual LabelValue DataReport
		{
			get
			{
				return myDataReport;
			}
			set
			{
				myDataReport = value;
			}
		}

		public virtual List<LabelValue> Observations
		{
			get
			{
				return myListOfObservations;
			}
			set
			{
				// The list reference is stored as given, so the caller's list and this alias share
				// it. Re-assigning the default ID through the virtual property lets a derived
				// setter react to the new list; here it stores the same value again.
				myListOfObservations = value;
				this.DefaultObservationID = myDefaultObservationID;
			}
		}

		public virtual List<ZEObservation> ZEObservations
		{
			get
			{
				return myListOfZEObservations;
			}
			set
			{
				// Unlike Observations, the items are copied into the existing list, so a list
				// obtained earlier from the getter sees the new contents.
				myListOfZEObservations.Clear();
				myListOfZEObservations.AddRange(value);
				this.DefaultObservationID = myDefaultObservationID;
			}
		}

		public virtual Dictionary<LabelValue, String> Attributes
		{
			get
			{
				return myAttributes;
			}
			set
			{
				myAttributes = value;
			}
		}

		public virtual List<LabelValue> AttributesList
		{
			get
			{
				return new List<LabelValue>(myAttributes.Keys);
			}
		}

		public virtual String GetAttributeValueFor(LabelValue attribute)
		{
			// Throws KeyNotFoundException when the attribute is not a key.
			return myAttributes[attribute];
		}

		public virtual String GetAttributeValueFor(DorriRo.labelValue attribute)
		{
			// Wraps the raw value in a new LabelValue; the lookup succeeds only if LabelValue
			// equality matches that wrapper to a stored key.
			return myAttributes[new LabelValue(attribute)];
		}

		public virtual String Path
		{
			get
			{
				return myPath.ToString();
			}
		}
		public virtual DateTime? DateFrom
		{
			get
			{
				return myDateFrom;
			}
			set
			{
				myDateFrom = value;
			}
		}
		public virtual DateTime? DateTo
		{
			get
			{
				return myDateTo;
			}
			set
			{
				myDateTo = value;
			}
		}

		public virtual DorriRo.interval Interval
		{
			get
			{
				// An unset interval reads as Daily while the field stays null, so Save still
				// records it as unset.
				return myInterval ?? DorriRo.interval.Daily;
			}
			set
			{
				myInterval = value;
			}
		}

		public virtual String MyKey
		{
			get
			{
				return mySrcRepKey;
			}
		}

		/// <summary>
		/// Asked from the kit's manager on every read; nothing is cached here.
		/// </summary>
		public virtual int RefreshInterval
		{
			get
			{
				return myKit.RalraVel.GetRefreshIntervalFor(this);
			}
		}

		/// <summary>
		/// Returns null in this class and ignores assignments.
		/// </summary>
		public virtual LabelValue AttributeBasedName
		{
			get
			{
				return null;
			}
			set
		{
		}
		}

		public virtual String DefaultObservationID
		{
			get
			{
				return myDefaultObservationID;
			}
			set
			{
				myDefaultObservationID = value;
			}
		}

		/// <summary>
		/// Orders by symbol name alone, so two aliases with the same name compare as 0 even when
		/// Equals says they differ.
		/// </summary>
		public virtual int CompareTo(PrileZa o)
		{
			return mySymbolName.CompareTo(o.mySymbolName);
		}

		/// <summary>
		/// Builds "source/report/obs1,obs2/attr1,attr2" from labels and attribute values. Source
		/// "S", report "R", observations "A","B" and one attribute value "x" give "S/R/A,B/x".
		/// </summary>
		public virtual void UpdatePath()
		{
			if (myPath != null)
			{
				if (myPath.Length > 0)
				{
					// This clears the builder in place rather than replacing it. A copy made with
					// the copy constructor holds its own StringBuilder.
					myPath.Remove(0, (myPath.Length - 0));
				}
				myPath.Append(myDataSource.label);
				myPath.Append('/');
				myPath.Append(myDataReport.label);
				myPath.Append('/');

				// With an empty list the loop body never runs, so the [obssNo - 1] index is never
				// read.
				var obssNo = myListOfObservations.Count;
				foreach (DorriRo.labelValue observation in myListOfObservations)
				{
					myPath.Append(observation.label);
					// Compares by reference against the last element, so labels are
					// comma-separated with no comma after the last one.
					if ((object)observation != (object)(myListOfObservations[obssNo - 1]))
					{
						myPath.Append(',');
					}
				}
				myPath.Append('/');
				// Attribute values follow dictionary enumeration order and are not escaped, unlike
				// in Save.
				myPath.Append(string.Join(",", myAttributes.Select(x => x.Value).ToArray()));
			}
			// The key is built only from the source and report values, so aliases that differ only
			// in observations or attributes share one key and one field map in RalraVel.
			mySrcRepKey = RalraVel.GenerateKey(myDataSource.value, myDataReport.value);
		}

		/// <summary>
		/// Every entry is keyed as prefix plus a short tag, e.g. prefix "a1." gives "a1.sym" and
		/// "a1.srcid"; Load reads the same tags.
		/// </summary>
		public virtual void Save(Dictionary<string, string> props, string prefix)
		{
			props[prefix + "sym"] = mySymbolName;
			props[prefix + "cat"] = myCategory;
			props[prefix + "des"] = myDescription;
			props[prefix + "srcid"] = myDataSource.value;
			props[prefix + "srclab"] = myDataSource.label;
			props[prefix + "repid"] = myDataReport.value;
			props[prefix + "replab"] = myDataReport.label;
			// Left out when empty, and Load then keeps whatever default ID the alias already had.
			if (!string.IsNullOrEmpty(myDefaultObservationID))
			{
				props[prefix + "defobs"] = myDefaultObservationID;
			}

			var sbObsIDs = new StringBuilder();
			var sbObsLabels = new StringBuilder();
			// IDs and labels are written as two parallel comma lists with matching positions, so
			// labels and IDs containing commas would split wrongly on load.
			var obssNo = myListOfObservations.Count;
			for (int i = 0; i < obssNo; i++)
			{
				var observation = myListOfObservations[i];
				sbObsLabels.Append(observation.label);
				sbObsIDs.Append(observation.value);
				if(i < obssNo - 1)
				{
					sbObsLabels.Append(',');
					sbObsIDs.Append(',');
				}
			}
			props[prefix + "obsid"] = sbObsIDs.ToString();
			props[prefix + "obslab"] = sbObsLabels.ToString();

			var zeObsNo = myListOfZEObservations.Count;
			// The count is stored first so Load knows how many "zeObs{i}." groups to read back.
			props[prefix + "zeObsSize"] = zeObsNo.ToString();
			for (int i = 0; i < zeObsNo; i++)
			{
				foreach (var item in myListOfZEObservations[i].save())
				{
					// Each ZE observation's own entries go under "zeObs" plus its index, e.g.
					// "a1.zeObs0.<key>".
					props[prefix + "zeObs" + i + "." + item.Key] = item.Value;
				}
			}

			var sbAttrbIDs = new StringBuilder();
			var sbAttrbLabels = new StringBuilder();
			var sbAttrbSelected = new StringBuilder();

			// obssNo is reused here to hold the attribute count.
			obssNo = myAttributes.Count;
			var j = 0;
			foreach (var kvp in myAttributes)
			{
				var key = kvp.Key;
				var value = kvp.Value;

				sbAttrbLabels.Append(key.label);
				sbAttrbIDs.Append(key.value);
				// Commas inside a selected value are replaced by a marker so the comma-joined list
				// splits back into the right pieces; Load turns the marker back into commas.
				sbAttrbSelected.Append(value.Replace(",", "<<<comma>>>"));
				if (j < obssNo - 1)
				{
					sbAttrbLabels.Append(',');
					sbAttrbIDs.Append(',');
					sbAttrbSelected.Append(',');
				}
				j++;
			}
			props[prefix + "attid"] = sbAttrbIDs.ToString();
			props[prefix + "attlab"] = sbAttrbLabels.ToString();
			props[prefix + "attsel"] = sbAttrbSelected.ToString();
			// Dates are stored as tick counts, or as an empty string when unset.
			props[prefix + "mindate"] = myDateFrom.HasValue ? myDateFrom.Value.Ticks.ToString() : "";
			props[prefix + "maxdate"] = myDateTo.HasValue ? myDateTo.Value.Ticks.ToString() : "";
			// A nullable with no value turns into an empty string here.
			props[prefix + "interval"] = myInterval.ToString();
		}

		/// <summary>
		/// Throws a plain Exception when the name, source, report, observations, dates or interval
		/// cannot be read. Fields assigned before the failing check stay overwritten.
		/// </summary>
		public virtual void Load(Dictionary<string, string> props, string zeAliasPrefix)
		{
			this.mySymbolName = props.SafeGetString(zeAliasPrefix + "sym", "");
			this.myCategory = props.SafeGetString(zeAliasPrefix + "cat", "");
			this.myDescription = props.SafeGetString(zeAliasPrefix + "des", "");
			// Category and description are already overwritten when this check throws.
			if (string.IsNullOrEmpty(mySymbolName))
			{
				throw new Exception("PrileZa.load() - ZE alias name is empty while loading...");
			}

			String srcID = props.SafeGetString(zeAliasPrefix + "srcid", "");
			String srcLab = props.SafeGetString(zeAliasPrefix + "srclab", "");
			if (String.IsNullOrEmpty(srcID) || String.IsNullOrEmpty(srcLab))
			{
				throw new Exception("PrileZa.load() - ZE alias data source cannot be loaded...");
			}
			myDataSource = new LabelValue(srcLab, srcID);
			String repID = props.SafeGetString(zeAliasPrefix + "repid", "");
			String repLab = props.SafeGetString(zeAliasPrefix + "replab", "");
			if (String.IsNullOrEmpty(repID) || String.IsNullOrEmpty(repLab))
			{
				throw new Exception("PrileZa.load() - ZE alias data report cannot be loaded...");
			}
			myDataReport = new LabelValue(repLab, repID);
			if (props.ContainsKey(zeAliasPrefix + "defobs"))
			{
				String defObs = props.SafeGetString(zeAliasPrefix + "defobs", "");
				if (!string.IsNullOrEmpty(defObs))
				{
					myDefaultObservationID = defObs;
				}
			}

			String obssLab;
			String obssIDs = props.SafeGetString(zeAliasPrefix + "obsid", "");
			obssLab = props.SafeGetString(zeAliasPrefix + "obslab", "");
			if (string.IsNullOrEmpty(obssIDs) || string.IsNullOrEmpty(obssLab))
			{
				throw new Exception("PrileZa.load() - ZE alias observations cannot be loaded...");
			}

			// IDs and labels are split in parallel, so the label list needs at least as many
			// entries as the ID list or the loop indexes past its end.
			var id = obssIDs.Split(new char[]{','});
			var label = obssLab.Split(new char[]{','});

			// Cleared in place, so references to the list stay valid and see the loaded items.
			myListOfObservations.Clear();
			for (int i = 0; i < id.Length; i++)
			{
				myListOfObservations.Add(new LabelValue(label[i], id[i]));
			}

			// Load the Observations list
			if (props.ContainsKey(zeAliasPrefix + "zeObsSize"))
			{
				// Reached only when zeObsSize is present; otherwise the existing ZE observations
				// are left untouched. A count of zero or below, such as the -1 default, leaves the
				// list empty.
				var zeObsNo = props.SafeGetInt(zeAliasPrefix + "zeObsSize", -1);
				myListOfZEObservations.Clear();
				for (int i = 0; i < zeObsNo; i++)
				{
					var zeObs = new ZEObservation();
					// Collects the entries Save wrote under this observation's "zeObs{i}." prefix.
					var subProps = props.GetSubProperties(zeAliasPrefix + "zeObs" + i + ".", false);
					zeObs.Load(subProps);
					myListOfZEObservations.Add(zeObs);
				}
			}

			var attLabels = props.SafeGetString(zeAliasPrefix + "attlab", "");
			var attIds = props.SafeGetString(zeAliasPrefix + "attid", "");
			var attSel = props.SafeGetString(zeAliasPrefix + "attsel", "");
			// Attributes are replaced only when all three strings are present; otherwise the
			// previous attributes are kept.
			if (!string.IsNullOrEmpty(attLabels) && !string.IsNullOrEmpty(attIds) && !string.IsNullOrEmpty(attSel))
			{
				var attributeLabels = attLabels.Split(new char[]{','});
				var attributeIds = attIds.Split(new char[]{','});
				var sel = attSel.Split(new char[]{','});
				myAttributes.Clear();
				for (int i = 0; i < attributeLabels.Length; i++)
				{
					var key = new LabelValue(attributeLabels[i], attributeIds[i]);
					var value = sel[i].Replace("<<<comma>>>", ",");
					myAttributes[key] = value;
				}
			}

			myDateFrom = props.SafeGetDateTime(zeAliasPrefix + "mindate", DateTime.MinValue);
			myDateTo = props.SafeGetDateTime(zeAliasPrefix + "maxdate", DateTime.MinValue);
			// Defaults to Daily's text when the key is missing; a string that IntervalFromString
			// cannot map gives null and fails the check below.
			DorriRo.interval? interval = ZEUtil.IntervalFromString(props.SafeGetString(zeAliasPrefix + "interval", DorriRo.interval.Daily.ToString()));
			if (myDateFrom == null || myDateTo == null || interval == null)
			{
				throw new Exception("PrileZa.load() - ZE alias must have from and to dates and interval defined...");
			}
			myInterval = interval.Value;

			// Recomputes the path and the source/report key from the loaded values, so MyKey is
			// current before CreateFields or the default-field lookups use it.
			UpdatePath();
		}

		/// <summary>
		/// Listener handling lives in the downloader; this alias only forwards.
		/// </summary>
		public virtual void AddPrileZaListener(PrileZaListener listener)
		{
			myDownloader.AddPrileZaListener(listener);
		}
		public virtual void RemovePrileZaListener(PrileZaListener listener)
		{
			myDownloader.RemovePrileZaListener(listener);
		}
		/// <summary>
		/// Returns whatever the downloader returns for the request.
		/// </summary>
		public virtual int RequestData(DateTime from, DateTime to, DorriRo.interval interval, int maxData)
		{
			return myDownloader.RequestData(from, to, interval, maxData);
		}
		public virtual void CancelRequest(int requestID)
		{
			myDownloader.CancelRequest(requestID);
		}
		public virtual void CancelReportInformationRequests()
		{
			myDownloader.CancelReportInformationRequests();
		}
		public virtual long RequestReportInformation()
		{
			return myDownloader.RequestReportInformation();
		}

		public virtual DateTime?[] MinMaxDates
		{
			get
			{
				return myDownloader.MinMaxDates;
			}
		}
		public virtual void UpdateMinMaxDates(DateTime minDate, DateTime maxDate)
		{
			myDownloader.SetMinMaxDates(minDate, maxDate);
		}

		/// <summary>
		/// Goes through the Interval property, so an unset interval maps as Daily.
		/// </summary>
		public virtual Aggregation ChartAggregation
		{
			get
			{
				return myDownloader.IntervalToChartAggregation(Interval);
			}
		}
		public virtual DorriRo.interval ChartAggregationToZeIntervals(Aggregation aggregation)
		{
			return myDownloader.ChartAggregationToZeIntervals(aggregation);
		}
		public virtual Aggregation IntervalToChartAggregation(DorriRo.interval interval)
		{
			return myDownloader.IntervalToChartAggregation(interval);
		}
		/// <summary>
		/// Passes the replacement alias to the downloader, which notifies its listeners.
		/// </summary>
		protected internal virtual void NotifyListenersOfMyChange(PrileZa newPrileZa)
		{
			myDownloader.NotifiesOnPrileZaChanged(newPrileZa);
		}

		protected internal virtual void RefreshIntervalChanged()
		{
			myDownloader.ResetRefreshTimer();
		}

		/// <summary>
		/// For each ZE observation, reuses the standard and time series fields the manager already
		/// has for this source/report key and observation ID, or creates new ones. It then records
		/// the pair in the manager. Call UpdatePath first so mySrcRepKey is set.
		/// </summary>
		public virtual Dictionary<Type, List<Object>> CreateFields()
		{
			var zeRecordFields = new Dictionary<Type, List<Object>>();
			zeRecordFields[typeof(ZEStandardRecordField)] = new List<Object>();
			zeRecordFields[typeof(ZETimeSeriesField)] = new List<Object>();

			var zeManager = this.myKit.RalraVel;

			foreach (var observation in myListOfZEObservations)
			{
				// An observation value "42" with data type "NUMBER" gives field name "ZE42" and
				// type System.Double.
				var name = "ZE" + observation.Observation.value;
				var dispName = observation.ObservationDisplayName;
				var descr = "ZE " + observation.ObservationDisplayName;

				string type;
				// Only "NUMBER" and "INTEGER" are matched, case-sensitively; any other data type,
				// including null, becomes a string field.
				if ("NUMBER".Equals(observation.DataType))
				{
					type = "System.Double";
				}
				else if ("INTEGER".Equals(observation.DataType))
				{
					type = "System.Int32";
				}
				else
				{
					type = "System.String";
				}

				// Marks the field as a percentage when the numerator text contains '%'.
				var usePercentage = observation.Numerator != null && observation.Numerator.Contains("%");
				var zeFieldName = observation.Observation.value;
				// The replacement field is looked up by display name, first in
				// FieldPropertiesCreator's table, then among RalraVel's standard fields. Its name
				// is stored as "" when neither has one.
				RecordField zeReplacement = FieldPropertiesCreator.ZEFieldReplacements.ContainsKey(observation.ObservationDisplayName) ? FieldPropertiesCreator.ZEFieldReplacements[observation.ObservationDisplayName] : null;
				if ((object)zeReplacement == null)
				{
					zeReplacement = RalraVel.GetStandardRecordFieldForName(observation.ObservationDisplayName);
				}
				var zeReplacementName = (object)zeReplacement != null ? zeReplacement.Name : "";

				var zeStand = zeManager.CheckWhetherZEStandardFieldExist(mySrcRepKey, zeFieldName, Type.GetType(type));
				var zeTS = zeManager.CheckWhetherZETimeSeriesFieldExist(mySrcRepKey, zeFieldName, Type.GetType(type));
				if ((object)zeStand == null)
				{
					zeStand = new ZEStandardRecordField(name, dispName, descr, Type.GetType(type), zeFieldName, usePercentage);
				}
				zeRecordFields[typeof(ZEStandardRecordField)].Add(zeStand);
				if (zeTS == null)
				{
					// The shared counter moves only when a new time series field is made, not when
					// an existing one is reused.
					PrileZa.myORDINAL_START++;
					zeTS = new ZETimeSeriesField(name, descr, zeFieldName, Type.GetType(type), usePercentage);
				}
				zeRecordFields[typeof(ZETimeSeriesField)].Add(zeTS);
				// Called for reused fields too, so the manager's map is refreshed on every call.
				zeManager.StoreZEFieldMap(mySrcRepKey, zeFieldName, zeReplacementName, zeStand, zeTS);
			}
			return zeRecordFields;
		}

		protected internal virtual PrileZaDownloader CreateAliasDownloader()
		{
			return new PrileZaDownloader(this.myKit, this);
		}
		public virtual void ResetAliasDownloader()
		{
			myDownloader.ResetDownloader();
		}

		/// <summary>
		/// A field is kept once per ZE observation whose ID matches, so repeated observation IDs
		/// yield repeated entries; order follows the input list.
		/// </summary>
		protected internal virtual List<ZEStandardRecordField> FilterZERecordFieldsBasedOnObservations(List<ZEStandardRecordField> fields)
		{
			var filteredList = new List<ZEStandardRecordField>();
			var obs = this.ZEObservations;
			foreach (var field in fields)
			{
				foreach (var observation in obs)
				{
					if (field.ObservationID.Equals(observation.Observation.value))
					{
						filteredList.Add(field);
					}
				}
			}
			return filteredList;
		}

		protected internal virtual List<ZETimeSeriesField> FilterZESeriesFieldsBasedOnObservations(List<ZETimeSeriesField> fields)
		{
			var filteredList = new List<ZETimeSeriesField>();
			var obs = this.ZEObservations;
			foreach (var field in fields)
			{
				foreach (var observation in obs)
				{
					if (field.ObservationID.Equals(observation.Observation.value))
					{
						filteredList.Add(field);
					}
				}
			}
			return filteredList;
		}
		public virtual RecordField DefaultRecordField
		{
			get
			{
				// With no default observation ID there is nothing to match, so null comes back
				// without asking the manager.
				if (string.IsNullOrEmpty(myDefaultObservationID))
				{
					return null;
				}

				var mgr = myKit.RalraVel;
				var defFields = mgr.GetStandardFieldsFor(this);
				foreach (var field in defFields)
				{
					if (field.ObservationID.Equals(myDefaultObservationID))
					{
						// The first matching field wins; if the manager holds a value for it, that
						// value is returned instead of the ZE field itself.
						var nonZEField = (RecordField)mgr.GetValueFor(this, field);
						return (object)nonZEField == null ? field : nonZEField;
					}
				}
				return null;
			}
		}

		public virtual TimeSeriesField DefaultTimeSeriesField
		{
			get
			{
				if (string.IsNullOrEmpty(myDefaultObservationID))
				{
					return null;
				}

				var mgr = myKit.RalraVel;
				var defFields = mgr.GetTimeSeriesFieldsFor(this);
				foreach (var field in defFields)
				{
					if (field.ObservationID.Equals(myDefaultObservationID))
					{
						// Same choice as DefaultRecordField: the manager's value for the matching
						// time series field if present, else the field.
						var nonZEField = (TimeSeriesField)mgr.GetValueFor(this, field);
						return nonZEField == null ? field : nonZEField;
					}
				}
				return null;
			}
		}

		public virtual ZEAliasRecord CreateZEAliasRecord(JalriVia kit)
		{
			return new ZEAliasRecord(kit, this.mySymbolName, this);
		}
		public virtual ZEAliasTimeSeries CreateZEAliasTimeSeries(JalriVia kit, Aggregation aggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, string timeTemplate, DateTime startTime, DateTime endTime, int nBars)
		{
			// The series is initialised before it is returned, so callers get the result of Init.
			return new ZEAliasTimeSeries(kit, this.mySymbolName, aggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, this, startTime, endTime, nBars).Init();
		}

		/// <summary>
		/// Compares attributes, category, source, report, description, name and default observation
		/// ID. Observation lists, ZE observations, dates and interval are not compared.
		/// </summary>
		public override bool Equals(object o)
		{
			if ((object)this == o)
			{
				return true;
			}
			if (!(o is PrileZa))
			{
				return false;
			}

			PrileZa that = (PrileZa)o;

			if (myAttributes != null ? !myAttributes.DictionaryEquals(that.myAttributes) : that.myAttributes != null)
			{
				return false;
			}
			if (myCategory != null ? !myCategory.Equals(that.myCategory) : that.myCategory != null)
			{
				return false;
			}
			if (myDataReport != null ? !myDataReport.Equals((object)that.myDataReport) : that.myDataReport != null)
			{
				return false;
			}
			if (myDataSource != null ? !myDataSource.Equals((object)that.myDataSource) : that.myDataSource != null)
			{
				return false;
			}
			if (myDescription != null ? !myDescription.Equals(that.myDescription) : that.myDescription != null)
			{
				return false;
			}
			if (mySymbolName != null ? !mySymbolName.Equals(that.mySymbolName) : that.mySymbolName != null)
			{
				return false;
			}
			if (myDefaultObservationID != null ? !myDefaultObservationID.Equals(that.myDefaultObservationID) : that.myDefaultObservationID != null)
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			// Combines the fields that Equals compares, multiplying by 31 at each step; int
			// overflow wraps in the default unchecked context.
			int result = mySymbolName != null ? mySymbolName.GetHashCode() : 0;
			result = 31 * result + (myCategory != null ? myCategory.GetHashCode() : 0);
			result = 31 * result + (myDescription != null ? myDescription.GetHashCode() : 0);
			result = 31 * result + (myDataSource != null ? myDataSource.GetHashCode() : 0);
			result = 31 * result + (myDataReport != null ? myDataReport.GetHashCode() : 0);
			result = 31 * result + (myAttributes != null ? myAttributes.GetHashCode() : 0);
			result = 31 * result + (myDefaultObservationID != null ? myDefaultObservationID.GetHashCode() : 0);
			return result;
		}

		public override string ToString()
		{
			return mySymbolName;
		}

		/// <summary>
		/// Setting the kit creates a downloader if there is none, or else points the existing
		/// downloader at the new kit.
		/// </summary>
		internal JalriVia Kit
		{
			get
			{
				return myKit;
			}
			set
			{
				this.myKit = value;
				if (myDownloader == null)
				{
					myDownloader = new PrileZaDownloader(this.myKit, this);
				}
				else
				{
					myDownloader.Kit = this.myKit;
				}
			}
		}
	}
}
