using RenviRio;

using System;
using System.Collections.Generic;

using ValraTix.DorriRo;
using DalleZo.Utility;

namespace ValraTix
{

	/// <summary>
	/// This Class is responsible for gathering the necessary information from
	/// Datadirect Web services to create automatically ZE alias.
	/// </summary>
	public class ZEAutomaticAliasCreation
	{

		private static readonly Logger mylogger = LoggerFactory.GetLogger(typeof(ZEAutomaticAliasCreation));

		private readonly JalriVia myKit;

		private bool myIsCreationStarted;

		/// <summary>
		/// Holds the id of the latest request sent to the data provider; response handlers compare
		/// against it so that stale responses are dropped, and -1 marks no pending request.
		/// </summary>
		private int myRequestID;

		private AutomaticCreationType myTypeOfCreation;

		private string myZESymbolName;

		private string myZECurveName;

		private Action myCallback;

		// Data members for Contract Specific ZE Data Alias type automatic creation.
		private char myContractMonth;

		private int myContractYear;

		// Data members for Continuation Data ZE Alias type automatic creation
		private int myContractShift;

		private List<DorriRo.observation> myListOfObservations;

        

		/// <summary>
		/// Report information keyed by observation; it is also used as the lock object for report
		/// responses that may arrive concurrently.
		/// </summary>
		private readonly Dictionary<DorriRo.observation, DorriRo.reportInformation> myMapOfInformation;

		/// <summary>
		/// Count of observations whose report information is still expected; -1 until report
		/// requests are issued, and it drops by one for each failed report.
		/// </summary>
		private int myNumberOfValidObservations;



		public ZEAutomaticAliasCreation(JalriVia kit)
		{

		myKit = kit;

		myIsCreationStarted = false;

		myRequestID = -1;

		myListOfObservations = new List<DorriRo.observation>();

		myMapOfInformation = new Dictionary<DorriRo.observation, DorriRo.reportInformation>();

		myNumberOfValidObservations = -1;

		}


	/// <summary>
	/// Starts creation of a contract specific alias; a call made while another creation is running
	/// is ignored without notice.
	/// </summary>
	public virtual void CreateZEAlias(string zeSymbolName, string zeCurveName, char contractMonth, int contractYear)
	{

		lock (this)
		{

			// Only one creation runs at a time per instance; the flag is cleared later by
			// ResetCreationStartedDelayed, after success or error.
			if (myIsCreationStarted)
			{
				return;
			}

			myIsCreationStarted = true;

			myTypeOfCreation = AutomaticCreationType.CONTRACT_SPECIFIC;

			myZESymbolName = zeSymbolName;

			myZECurveName = zeCurveName;

			myContractMonth = contractMonth;

			myContractYear = contractYear;

			CreateZEAlias();

		}

	}

	/// <summary>
	/// This should be invoked when no existing ZE alias is found to allow the
	/// creation automatic of a new alias, creation will be done only for Curve
	/// Alias For Future Contract Ze Aliases and continuations this function will
	/// be used to initiate the automatic creation.
	/// </summary>
	/// <param name="zeSymbolName"> </param>
	/// <param name="callback"> will be informed upon the completion of the creation request. </param>
	public virtual void CreateZECurveAlias(string zeSymbolName, Action callback)
	{

		lock (this)
		{

			if (myIsCreationStarted)
			{
				return;
			}

			myIsCreationStarted = true;

			// No need to set all the information related to date since that
			// will be set through a parent curve alias.
			myZECurveName = zeSymbolName.Substring(zeSymbolName.IndexOf('@') + 1);

			myCallback = callback;

			myTypeOfCreation = AutomaticCreationType.CURVE_ALIAS;

			myZESymbolName = zeSymbolName;

			CreateZEAlias();

		}

	}

	/// <summary>
	/// This should be invoked when no existing ZE alias is found to allow the
	/// creation automatic of a new alias, for Continuation Run Look A Head. In
	/// this case same creation processes like creation for Contract Specific
	/// aliases need to be applied.
	/// </summary>
	/// <param name="zeSymbolName"> </param>
	/// <param name="zeCurveName"> </param>
	/// <param name="contractMonthShift"> a value of 1 would have monthly continuations
	/// gathered. </param>
	public virtual void CreateZEAlias(string zeSymbolName, string zeCurveName, int contractMonthShift)
	{

		lock (this)
		{

			if (myIsCreationStarted)
			{
				return;
			}

			myIsCreationStarted = true;

			myTypeOfCreation = AutomaticCreationType.CONTINUATION_SPECIFIC;

			myZESymbolName = zeSymbolName;

			myZECurveName = zeCurveName;

			myContractShift = contractMonthShift;

			CreateZEAlias();

		}
	}

	/// <summary>
	/// Reuses an existing curve alias when one is registered under "ZE@" plus the curve name;
	/// otherwise it builds one and starts the asynchronous chain find curves, observations, report
	/// information.
	/// </summary>
	private void CreateZEAlias()
	{

		// Results from a previous creation must not leak into this one, because completion is
		// detected by comparing counts against the map.
		myMapOfInformation.Clear();
		myListOfObservations.Clear();

		PrileZa zeAliasData = myKit.RalraVel.GetZEAliasDataFor("ZE@" + myZECurveName);

		if (zeAliasData != null)
		{

			// The name exists but refers to a non-curve alias, so it cannot serve as a parent.
			if (!(zeAliasData is ZECurveAlias))
			{
				OnErrorResponse("Invalid curve name: " + myZECurveName);
				return;
			}

			// Ze Data Alias found from already added Ze Alias.

			ZEObservationsToObservations(zeAliasData);

			// false: the curve alias is already registered with the manager, so it is not added
			// again.
			RequestReportInformationNew(zeAliasData, false);

			return;

		}
		ZECurveAlias curveAlias = new ZECurveAlias(myKit);
		curveAlias.SymbolName = "ZE@" + myZECurveName;
		curveAlias.Category = "Curve";
		curveAlias.Description = "Automatically created Curve Alias";

		curveAlias.DataSource = ZECurveAlias.CURVE_DATA_SOURCE;
		curveAlias.DataReport = ZECurveAlias.CURVE_DATA_REPORT;
		curveAlias.AttributeBasedName = ZECurveAlias.CURVE_TYPE;

		// Create data source for around curves.

			DorriRo.dataSource dataSource = new DorriRo.dataSource();
			dataSource.dataSource1 = ZECurveAlias.CURVE_DATA_SOURCE.value;
			dataSource.dataReport = ZECurveAlias.CURVE_DATA_REPORT.value;
			dataSource.observation = ZECurveAlias.CURVE_VALUE_OBSERVATION.value;

		DorriRo.curveSearchBean filter = new DorriRo.curveSearchBean();
		DorriRo.labelValue labelValue = new DorriRo.labelValue();
		labelValue.label = ZECurveAlias.CURVE_SYMBOL_PROPERTY;
		labelValue.value = myZECurveName;

		filter.properties = new DorriRo.labelValue[] {labelValue};



		// The returned id is stored so that OnResponse can ignore answers to earlier requests.
		myRequestID = myKit.RalraVel.ZenviNexProvider.FindCurves(filter, new SelvaLixHandlerAnonymousInnerClassHelper(this, curveAlias, dataSource));

	}

	private class SelvaLixHandlerAnonymousInnerClassHelper : SelvaLixHandler<DorriRo.curveBean[]>
	{
		private readonly ZEAutomaticAliasCreation outerInstance;

		private ZECurveAlias zeAliasData;
		private DorriRo.dataSource dataSource;

		public SelvaLixHandlerAnonymousInnerClassHelper(ZEAutomaticAliasCreation outerInstance, ZECurveAlias zeAliasData, DorriRo.dataSource dataSource)
		{
			this.outerInstance = outerInstance;
			this.zeAliasData = zeAliasData;
			this.dataSource = dataSource;
		}



		public virtual void OnResponse(SelvaLix<DorriRo.curveBean[]> response)
		{

			// Ignores responses that belong to a superseded request.
			if (outerInstance.myRequestID != response.RequestId)
			{
				return;
			}

			outerInstance.myRequestID = -1;

			if (response.ErrorResponse || response.ResponseData == null || response.ResponseData.Length == 0)
			{

				outerInstance.OnErrorResponse("Invalid curve name: " + outerInstance.myZECurveName);
				return;
			}

			// Create attributes for curve from the information received
			DorriRo.reportAttribute curveNameAttribute = new DorriRo.reportAttribute();
			curveNameAttribute.columnName = ZECurveAlias.CURVE_NAME.value;

			// Only the first matching curve is used when the search returns several.
			DorriRo.curveBean curve = response.ResponseData[0];

			curveNameAttribute.values = new string[] {curve.name};


			List<DorriRo.reportAttribute> attributes = new List<DorriRo.reportAttribute>();
			attributes.Add(curveNameAttribute);

			dataSource.attributes = attributes.ToArray();

			Dictionary<LabelValue, string> attributesMap = new Dictionary<LabelValue, string>();
			attributesMap[ZECurveAlias.CURVE_NAME] = curve.name;

			zeAliasData.Attributes = attributesMap;

			DorriRo.labelValue[] properties = curve.properties;

			if (properties != null)
			{
				foreach (DorriRo.labelValue labelValue in properties)
				{
					// Only the first description property is taken.
					if (ZECurveAlias.CURVE_DESC_PROPERTY.Equals(labelValue.label))
					{
						zeAliasData.Description = labelValue.value;
						break;
					}
				}
			}

            zeAliasData.Category = curve.groupName;

			// At this point we need retrieve observations for this curve
			// to be able to get report information for each observation.

			outerInstance.RequestObservations(dataSource, zeAliasData);

		}



	}

	private void RequestObservations(DorriRo.dataSource dataSource, PrileZa zeAliasData)
	{

		myRequestID = myKit.RalraVel.ZenviNexProvider.GetObservationsFromAttributes(dataSource, new SelvaLixHandlerAnonymousInnerClassHelper2(this, zeAliasData));

	}

	private class SelvaLixHandlerAnonymousInnerClassHelper2 : SelvaLixHandler<DorriRo.observation[]>
	{
		private readonly ZEAutomaticAliasCreation outerInstance;

        private PrileZa zeAliasData;

		public SelvaLixHandlerAnonymousInnerClassHelper2(ZEAutomaticAliasCreation outerInstance, PrileZa zeAliasData)
		{
			this.outerInstance = outerInstance;
			this.zeAliasData = zeAliasData;
		}

		public virtual void OnResponse(SelvaLix<DorriRo.observation[]> response)
		{
			if (outerInstance.myRequestID != response.RequestId)
			{
				return;
			}

			if (response.ErrorResponse)
			{
				outerInstance.OnErrorResponse("Error downloading observations for curve");
				return;
			}

			// The list was cleared at the start of CreateZEAlias, so it holds only this response's
			// observations.
			outerInstance.myListOfObservations.AddRange((response.ResponseData));

			List<LabelValue> observations = new List<LabelValue>(outerInstance.myListOfObservations.Count);

			foreach (DorriRo.observation observation in outerInstance.myListOfObservations)
			{
				observations.Add(new LabelValue(observation.observation1.label, observation.observation1.value));
			}

			zeAliasData.Observations = observations;

			// true: the newly built curve alias gets its observations filled and is registered
			// with the manager.
			outerInstance.RequestReportInformationNew(zeAliasData, true);

		}
	}

	// Send a Report Information request for each observation
	private void RequestReportInformationNew(PrileZa prileZa, bool shouldAddCurveAlias)
	{

		// With zero observations no request can be sent, so the creation ends as an error and
		// resets.
		int size = myListOfObservations.Count;
		myNumberOfValidObservations = size;

		if (size == 0)
		{
			OnErrorResponse("No observations found for curve");
			return;
		}

		List<int?> requestIDs = new List<int?>();

		for (int counter = 0; counter < size; counter++)
		{

			// Create data source.The data report is only used for report
			// Information request, in this case both it and data source will
			// be the same (i.e. Curve Report Data Source)
			DorriRo.labelValue selDataSource = prileZa.DataSource;
			DorriRo.labelValue selReport = prileZa.DataReport;

			DorriRo.dataSource dataSource = CreateDataSource(selDataSource.value, selReport.value, prileZa);
			DorriRo.observation observation = myListOfObservations[counter];
			dataSource.observation = observation.observation1.value;

			// myRequestID ends up holding only the last id; completion tracking relies on
			// requestIDs instead.
			myRequestID = myKit.RalraVel.ZenviNexProvider.RetrieveReportInformation(dataSource, new SelvaLixHandlerAnonymousInnerClassHelper3(this, prileZa, shouldAddCurveAlias, size, requestIDs, observation));

			requestIDs.Add(myRequestID);
		}
	}

	private class SelvaLixHandlerAnonymousInnerClassHelper3 : SelvaLixHandler<DorriRo.reportInformation>
	{
		private readonly ZEAutomaticAliasCreation outerInstance;

		private PrileZa prileZa;
		private bool shouldAddCurveAlias;
		private int size;
		private List<int?> requestIDs;
		private DorriRo.observation observation;

		public SelvaLixHandlerAnonymousInnerClassHelper3(ZEAutomaticAliasCreation outerInstance, PrileZa prileZa, bool shouldAddCurveAlias, int size, List<int?> requestIDs, DorriRo.observation observation)
		{
			this.outerInstance = outerInstance;
			this.prileZa = prileZa;
			this.shouldAddCurveAlias = shouldAddCurveAlias;
			this.size = size;
			this.requestIDs = requestIDs;
			this.observation = observation;
		}

		public virtual void OnResponse(SelvaLix<DorriRo.reportInformation> response)
		{
			lock (outerInstance.myMapOfInformation)
			{
				// Drops responses after an error has lowered the valid count below size, and drops
				// ids not in this batch; Remove also makes each id count only once.
				if (outerInstance.myNumberOfValidObservations < size || !requestIDs.Remove(response.RequestId))
				{
					return;
				}

				if (response.ErrorResponse)
				{
					// Lowering the count and emptying this batch's ids makes every later response
					// in this batch be dropped, so the error is reported only once.
					outerInstance.myNumberOfValidObservations--;
					requestIDs.Clear();
					outerInstance.OnErrorResponse("Error downloading report information for curve");
					return;
				}

				outerInstance.myMapOfInformation[observation] = response.ResponseData;

				// Completes only when every observation has report information; for example with 3
				// observations the third stored report triggers completion.
				if (outerInstance.myNumberOfValidObservations == outerInstance.myMapOfInformation.Count)
				{

					// Extract information from report information, like min date,
					// max date, list of observations, and commodity attributes
					outerInstance.OnReadReportInformation(prileZa, shouldAddCurveAlias);
				}
			}
		}


	}

	private void OnReadReportInformation(PrileZa prileZa, bool shouldAddCurveAlias)
	{

		if (shouldAddCurveAlias)
		{
			prileZa.ZEObservations = ExtractListOfZEObservations();
		}

		// Falls back to DAILY when no interval string is present or it is not recognized.
		prileZa.Interval = ZEUtil.IntervalFromString(ExtractInterval()) ?? DorriRo.interval.Daily;
		prileZa.DateFrom = ExtractMinDate();
		prileZa.DateTo = ExtractMaxDate();


		prileZa.UpdatePath();

		// The cast assumes the parent is a curve alias, which both paths in CreateZEAlias ensure.
		CreateSpecificPrileZaObject((ZECurveAlias) prileZa, shouldAddCurveAlias);

	}

	protected internal virtual DorriRo.dataSource CreateDataSource(string selDataSource, string selReport, PrileZa prileZa)
	{
		DorriRo.dataSource dataSource = new DorriRo.dataSource();
		dataSource.dataSource1 = selDataSource;
		dataSource.dataReport = selReport;

		if (prileZa.Attributes != null)
		{
			dataSource.attributes = CreateFilterFromSelectedAttributes(prileZa).ToArray();
		}

		// Report information is always requested for the curve value observation unless the caller
		// overrides it.
		dataSource.observation = ZECurveAlias.CURVE_VALUE_OBSERVATION.value;

		// Keep only the curve name filter.
		foreach (DorriRo.reportAttribute attribute in dataSource.attributes ?? new DorriRo.reportAttribute[0])
		{
		// When no curve name attribute is found, all selected attributes are kept.
		if (attribute.columnName.Equals(ZECurveAlias.CURVE_NAME.value))
		{
			dataSource.attributes = new DorriRo.reportAttribute[] {attribute};
			break;
		}
		}

		return dataSource;

	}

	private List<DorriRo.reportAttribute> CreateFilterFromSelectedAttributes(PrileZa prileZa)
	{
		List<DorriRo.reportAttribute> attributes = new List<DorriRo.reportAttribute>();

		foreach (LabelValue attribute in prileZa.Attributes.Keys)
		{

			string value = prileZa.Attributes[attribute];

			// Attributes with a null value are left out of the filter.
			if (value != null)
			{

				DorriRo.reportAttribute reportAttribute = new DorriRo.reportAttribute();
				reportAttribute.columnName = attribute.value;
				reportAttribute.values = new string[] {value};

				attributes.Add(reportAttribute);
			}
		}
		return attributes;
	}

	private void CreateSpecificPrileZaObject(ZECurveAlias zeCurveAliasData, bool shouldAddCurveAlias)
	{

		lock (this)
		{

			RalraVel dataManager = myKit.RalraVel;

			if (shouldAddCurveAlias)
			{
				// Make sure to add data properly.
				dataManager.PrileZa = zeCurveAliasData;
			}

			PrileZa aliasData = null;

			switch (myTypeOfCreation)
			{
			case AutomaticCreationType.CONTRACT_SPECIFIC:
				aliasData = new ZEContractSpecificDataAlias(zeCurveAliasData);

				aliasData.SymbolName = myZESymbolName;
				// Maps the month letter to its 1-based position in the futures month code
				// sequence, e.g. 'H' gives "3" and 'Z' gives "12"; an unknown letter gives "0".
				aliasData.Attributes[ZECurveAlias.CONTRACT_MONTH] = Convert.ToString("FGHJKMNQUVXZ".IndexOf(Convert.ToString(myContractMonth)) + 1);
				aliasData.Attributes[ZECurveAlias.CONTRACT_YEAR] = Convert.ToString(myContractYear);
			break;
			case AutomaticCreationType.CONTINUATION_SPECIFIC:
				aliasData = new ZEContinuationDataAlias(zeCurveAliasData);

				aliasData.SymbolName = myZESymbolName;
				((ZEContinuationDataAlias)aliasData).ContractShift = myContractShift;
			break;
			case AutomaticCreationType.CURVE_ALIAS:

				// No need to set data alias for the manager since this is a simple Object
				// that was created to gather the necessary information so that future contracts
				// can be created.

				if (myCallback != null)
				{
					// The callback runs while this instance's lock is held.
					myCallback.Invoke();
				}

				// Call outside the current function stack to avoid deadlock in
				// case of a concurrent attempt is made to create ZE Again.
				DalleZo.Utility.MessageQueuePoster.Post(new Action(ResetCreationStartedDelayed));

				return;
			}
				// Missing dates are passed as DateTime.MinValue.
				aliasData.UpdateMinMaxDates(zeCurveAliasData.DateFrom ?? DateTime.MinValue, zeCurveAliasData.DateTo ?? DateTime.MinValue);
			aliasData.UpdatePath();
			dataManager.PrileZa = aliasData;


			// Call outside the current function stack to avoid deadlock in
			// case of a concurrent attempt is made to create ZE Again.
			DalleZo.Utility.MessageQueuePoster.Post(new Action(ResetCreationStartedDelayed));
		}
	}

	private void ResetCreationStartedDelayed()
	{
		myIsCreationStarted = false;
	}

	private List<ZEObservation> ExtractListOfZEObservations()
	{

		List<ZEObservation> listOfObservations = new List<ZEObservation>();

		if (myListOfObservations != null && myListOfObservations.Count > 0)
		{
			foreach (DorriRo.observation observation in myListOfObservations)
			{
				// Every observation must have an entry in the map, which holds once all report
				// responses have succeeded.
				DorriRo.reportInformation information = myMapOfInformation[observation];
				ZEObservation zeObservation = new ZEObservation();
				zeObservation.Numerator = observation.numerator;
				zeObservation.ObservationAttr = ZEExtensions.ToLabelValue(observation.observationAttr);
				zeObservation.Observation = ZEExtensions.ToLabelValue(observation.observation1);
				zeObservation.Commodity = information.commodity;
				zeObservation.DataType = observation.dataType;
				zeObservation.Denominator = observation.denominator;
				zeObservation.ObservationCategory = information.observationCategory;
				zeObservation.ObservationDisplayName = observation.observationDispName;

				listOfObservations.Add(zeObservation);
			}

		}

		return listOfObservations;
	}

	private string ExtractInterval()
	{

		if (myMapOfInformation.Count == 0)
		{
			return null;
		}

		// Returns the granularity of whichever report comes first; all reports are assumed to
		// share one.
		foreach (DorriRo.reportInformation information in myMapOfInformation.Values)
		{
			return (information.timeGranularity);
		}

		return null;

	}

	// Date Formatted as MM/dd/yyyy.
	private DateTime? ExtractMinDate()
	{
		if (myMapOfInformation.Count == 0)
		{
			return null;
		}

		DateTime? dateTime = null;

		foreach (DorriRo.reportInformation min in myMapOfInformation.Values)
		{
			// Expects exactly three '/' separated parts; a part that does not parse skips that
			// report, and the earliest valid date wins.
			string[] datePart = min.minDate.Split('/');
			int month = ZEExtensions.ParseIntWithDefault(datePart[0], -1);
			int day = ZEExtensions.ParseIntWithDefault(datePart[1], -1);
			int year = ZEExtensions.ParseIntWithDefault(datePart[2], -1);
			if (month == -1 || day == -1 || year == -1)
			{
				continue;
			}
			DateTime nextDate = new DateTime(year, month, day);
			if (dateTime == null)
			{
				dateTime = nextDate;
			}
			else if (nextDate < dateTime.Value)
			{
				dateTime = nextDate;
			}

		}

		return dateTime;

	}

	// Date Formatted as MM/dd/yyyy.
	private DateTime? ExtractMaxDate()
	{

		if (myMapOfInformation.Count == 0)
		{
			return null;
		}

		DateTime? dateTime = null;

		foreach (DorriRo.reportInformation max in myMapOfInformation.Values)
		{
			// Same parsing as ExtractMinDate; the latest valid date wins, and null is returned
			// when no date parses.
			string[] datePart = max.maxDate.Split('/');
			int month = ZEExtensions.ParseIntWithDefault(datePart[0], -1);
			int day = ZEExtensions.ParseIntWithDefault(datePart[1], -1);
			int year = ZEExtensions.ParseIntWithDefault(datePart[2], -1);
			if (month == -1 || day == -1 || year == -1)
			{
				continue;
			}
			DateTime nextDate = new DateTime(year, month, day);
			if (dateTime == null)
			{
				dateTime = nextDate;
			}
			else if (nextDate > dateTime.Value)
			{
				dateTime = nextDate;
			}

		}

		return dateTime;

	}

	// Data for continuation need to be retrieved from there inside data
	// manager for ze
	private void ZEObservationsToObservations(PrileZa zeCurveAlias)
	{
		myListOfObservations.Clear();
		// Iterates a copy so that changes to the alias's list during the loop do not break
		// enumeration.
		foreach (ZEObservation zeObservation in new List<ZEObservation>(zeCurveAlias.ZEObservations))
		{
			DorriRo.observation observation = new DorriRo.observation();
			observation.observation1 = ZEExtensions.ToLabelValueBean(zeObservation.Observation);
			observation.observationAttr = ZEExtensions.ToLabelValueBean(zeObservation.ObservationAttr);
			observation.observationDispName = zeObservation.ObservationDisplayName;
			observation.dataType = zeObservation.DataType;
			observation.numerator = zeObservation.Numerator;
			observation.denominator = zeObservation.Denominator;

			myListOfObservations.Add(observation);
		}
	}

	private void OnErrorResponse(string errorMessage)
	{

		lock (this)
		{
			// Clears the busy flag through the posted reset so a new creation can start after the
			// error.
			mylogger.debug(errorMessage, (Exception)null);

			myKit.RalraVel.AutomaticCreationError(myZESymbolName, errorMessage);

			// Call outside the current function stack to avoid deadlock in
			// case of a concurrent attempt is made to create ZE Again.
			DalleZo.Utility.MessageQueuePoster.Post(new Action(ResetCreationStartedDelayed));
		}
	}

	private enum AutomaticCreationType
	{
		CONTRACT_SPECIFIC,
		CONTINUATION_SPECIFIC,
		CURVE_ALIAS
	}
	}

}
