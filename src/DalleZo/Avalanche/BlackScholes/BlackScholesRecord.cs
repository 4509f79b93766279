/*
 * Links one option record to a BlackScholesCalculator. Option fields from the base record and
 * price, bid/ask and dividend fields from an underlying record are copied into calculator inputs,
 * and calculator outputs are returned as Greeks, volatilities and prices when output fields are
 * read. The underlying is located from UND_INSTRUMENT when base fields change or the base status
 * becomes Ok, and afterwards it is tracked through its own change and status events. A workday
 * checker for the underlying's symbol is kept alongside it. The base record's reference count is
 * raised on construction; Dispose must be called to release it, the underlying and every event
 * subscription.
 */
using System;
using CommonUtility;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche.BlackScholes
{
	public class BlackScholesRecord : RecordAnalytics
	{
		/// <summary>
		/// Null until CreateUnderlyingInstrument finds a non-empty UND_INSTRUMENT;
		/// DropUnderlyingInstrument sets it back to null.
		/// </summary>
		private Record					myUnderlying;
		private string					myOptionImpVolPriceFieldName;
		private string					myUnderImpVolPriceFieldName;
		private Record					myBaseRecord;
		private IWorkdayChecker			myWorkdayChecker;
		private BlackScholesCalculator	myCalculator = new BlackScholesCalculator();
		/// <summary>
		/// True while parameters follow the template defaults; ImportSignature sets it for an empty
		/// parameter list and clears it otherwise.
		/// </summary>
		private bool					myUseDefaultParams = true;

		public BlackScholesRecord(Record baseRecord, BlackScholesAnalyticsTemplate parent) : base(baseRecord, parent)
		{
			Template.DefaultAnalyticsParametersChanged += new EventHandler(OnDefaultParamsChanged);
			myCalculator.Input.ValueChangedEvent += new ValueChangedEventHandler(OnInputChanged);
			myCalculator.Output.ValueChangedEvent += new ValueChangedEventHandler(OnOutputChanged);
			myBaseRecord = baseRecord;
			((RefCounted) myBaseRecord).IncrementRefCount();
			myOptionImpVolPriceFieldName = "Recent";
			myUnderImpVolPriceFieldName = "Recent";
			// Starts from "Recent" for both names; the template's NewRecordAnalytics then assigns
			// its defaults through ParameterValues.
			OnAnalyticFieldsChanged();
		}

		/// <summary>
		/// Copies rates, the IncludeNonTradingDays flag, field names and the defaults flag, but not
		/// the underlying, workday checker or calculator strategy; those are rebuilt when base
		/// fields or status change.
		/// </summary>
		public BlackScholesRecord(BlackScholesRecord other) : base(other)
		{
			Template.DefaultAnalyticsParametersChanged += new EventHandler(OnDefaultParamsChanged);
			((ValueWithEvent) myCalculator.Input.InterestRate.Option).ObjValue = ((ValueWithEvent) other.myCalculator.Input.InterestRate.Option).ObjValue;
			((ValueWithEvent) myCalculator.Input.InterestRate.Dividend).ObjValue = ((ValueWithEvent) other.myCalculator.Input.InterestRate.Dividend).ObjValue;
			((ValueWithEvent) myCalculator.Input.CalculationFlags.IncludeNonTradingDays).ObjValue = ((ValueWithEvent) other.myCalculator.Input.CalculationFlags.IncludeNonTradingDays).ObjValue;
			myBaseRecord = other.myBaseRecord;
			((RefCounted) myBaseRecord).IncrementRefCount();
			myOptionImpVolPriceFieldName = other.myOptionImpVolPriceFieldName;
			myUnderImpVolPriceFieldName = other.myUnderImpVolPriceFieldName;
			myUseDefaultParams = other.myUseDefaultParams;
			myCalculator.Input.ValueChangedEvent += new ValueChangedEventHandler(OnInputChanged);
			myCalculator.Output.ValueChangedEvent += new ValueChangedEventHandler(OnOutputChanged);
			OnAnalyticFieldsChanged();
		}

		public override RecordAnalytics Clone()
		{
			return new BlackScholesRecord(this);
		}

		/// <summary>
		/// Two NaNs count as equal, so a NaN rate does not force a reload. Otherwise the difference
		/// times 1e9 must be below the smaller magnitude: 0.05 against 0.05000000001 gives 1e-11 ×
		/// 1e9 = 0.01 &lt; 0.05, which counts as equal. Two zeros give 0 &lt; 0, which counts as
		/// not equal.
		/// </summary>
		private bool equalOrNear(double d1, double d2)
		{
			if (double.IsNaN(d1) && double.IsNaN(d2))
				return true;
			if (double.IsNaN(d1) || double.IsNaN(d2))
				return false;

			double smallest = Math.Min(Math.Abs(d1), Math.Abs(d2));
			return Math.Abs(d1 - d2) * 1e9 < smallest;
		}

		public override object[] ParameterValues
		{
			get
			{
				return new object[] {((ValueWithEvent) myCalculator.Input.InterestRate.Option).ObjValue, ((ValueWithEvent) myCalculator.Input.InterestRate.Dividend).ObjValue, myOptionImpVolPriceFieldName, myUnderImpVolPriceFieldName};
			}
			set
			{
				Param.Check(value.Length == 4, "Invalid number of parameters");
				double optionRate		= (double) value[0];
				double dividendRate		= (double) value[1];
				string optionFieldName	= (string) value[2];
				string underFieldName	= (string) value[3];

				// Returning early avoids re-reading prices and raising OnAnalyticFieldsChanged
				// when a default-change event leaves this record's values effectively unchanged.
				if (equalOrNear(optionRate, myCalculator.Input.InterestRate.Option.Value) &&
					equalOrNear(dividendRate, myCalculator.Input.InterestRate.Dividend.Value) &&
					optionFieldName == myOptionImpVolPriceFieldName &&
					underFieldName == myUnderImpVolPriceFieldName)
					return;

				// Unlike SetBaseInstrumentData, these assignments are not wrapped in
				// BlockEvent/UnblockEvent.
				myCalculator.Input.InterestRate.Option.Value = optionRate;
				myCalculator.Input.InterestRate.Dividend.Value = dividendRate;
				myOptionImpVolPriceFieldName = optionFieldName;
				myUnderImpVolPriceFieldName = underFieldName;
				// The premium is re-read because the option price field name may just have
				// changed.
				myCalculator.Input.Option.Premium.Value = ReadPriceAsDouble(myBaseRecord, myOptionImpVolPriceFieldName);
				myCalculator.Input.Underlying.Price.Value = ReadUnderlyingPriceAsDouble();
				myCalculator.Input.Underlying.ImpVolPrice.Value = ReadUnderlyingImpVolPriceAsDouble();
				myCalculator.Input.Underlying.Bid.Value = ReadUnderlyingBidPriceAsDouble();
				myCalculator.Input.Underlying.Ask.Value = ReadUnderlyingAskPriceAsDouble();
				OnAnalyticFieldsChanged();
			}
		}

		/// <summary>
		/// Returns NaN when the name resolves to no field or the record holds no value, so the
		/// calculator receives NaN instead of a failed cast.
		/// </summary>
		private double ReadPriceAsDouble(Record baseRecord, string fldName)
		{
			RecordField field = (Template as BlackScholesAnalyticsTemplate).GetFieldByName(fldName);
			if (field == null)
				return double.NaN;

			object price = ReadInputPriceAsDouble(baseRecord, field);
			if (price == null)
				return double.NaN;

			return (double) price;
		}

		private void OnInputChanged(IValueWithEvent input)
		{
			OnAnalyticFieldsChanged();
		}

		private void OnOutputChanged(IValueWithEvent output)
		{
		}

		public override void Dispose()
		{
			// Unsubscribing with a new delegate works because delegates compare equal when target
			// and method match.
			Template.DefaultAnalyticsParametersChanged -= new EventHandler(OnDefaultParamsChanged);
			if (myBaseRecord != null)
			{
				((RefCounted) myBaseRecord).DecrementRefCount();
				myBaseRecord = null;
			}

			// Also drops the workday checker, so the later DropWorkdayChecker call finds nothing
			// to dispose unless a checker exists without an underlying.
			DropUnderlyingInstrument();

			if (myCalculator != null)
			{
				myCalculator.Input.ValueChangedEvent -= new ValueChangedEventHandler(OnInputChanged);
				myCalculator.Output.ValueChangedEvent -= new ValueChangedEventHandler(OnOutputChanged);
				myCalculator = null;
			}

			DropWorkdayChecker();
		}

		public override void OnBaseFieldsChanged(Record baseRecord, RecordField[] changedFields)
		{
			// Attaching the underlying first lets option data and underlying data reach the
			// calculator together; once attached this call returns immediately.
			CreateUnderlyingInstrument(baseRecord);
			SetBaseInstrumentData(baseRecord);
		}

		public override void OnBaseStatusChanged(StatusSource s)
		{
			Record record = s as Record;
			// A status of Ok is the point at which UND_INSTRUMENT can be read to locate the
			// underlying.
			if (s.StatusCode == StatusCode.Ok)
				CreateUnderlyingInstrument(record);

			FireStatusChanged();
		}

		internal BlackScholesInput InputValues
		{
			get {return myCalculator.Input;}
		}

		internal BlackScholesOutput OutputValues
		{
			get {return myCalculator.Output;}
		}

		/// <summary>
		/// Returns true when an underlying is already attached or has just been attached. Returns
		/// false when UND_INSTRUMENT is null or empty, leaving a retry to the next field or status
		/// change.
		/// </summary>
		private bool CreateUnderlyingInstrument(Record baseRecord)
		{
			if (myUnderlying != null)
				return true;

			string underName = (string) baseRecord.ReadField(StandardRecordFields.UND_INSTRUMENT);
			if (underName == null)
				return false;
			if (underName.Length == 0)
				return false;

			SymbolName symName = new SymbolName(underName);
			// Passes the base record's snapshot mode so the underlying is obtained in the same
			// mode.
			myUnderlying = Template.GetBaseRecordFor(symName, baseRecord.IsSnapshot);
			CreateWorkdayChecker(symName);
			myUnderlying.FieldsChangedEvent += new FieldsChangedDelegate(OnUnderlyingFieldsChanged);
			((StatusSource) myUnderlying).StatusChangedEvent += new StatusChanged(OnUnderlyingStatusChanged);
			// Subscribing only covers later changes, so the current fields and status are pushed
			// through the handlers once here.
			OnUnderlyingFieldsChanged(myUnderlying, myUnderlying.GetFields());
			OnUnderlyingStatusChanged(myUnderlying);
			return true;
		}

		private void OnUnderlyingStatusChanged(StatusSource source)
		{
			FireStatusChanged();
		}

		public override StatusCode StatusCode
		{
			get
			{
				// Non-snapshot records and non-options report the base status unchanged. A
				// snapshot option reports Downloading until the underlying is attached, then the
				// underlying's status once the base has stopped downloading; for example, base Ok
				// with underlying Downloading yields Downloading.
				if (!myBaseRecord.IsSnapshot || !IsOption(myBaseRecord))
					return ((StatusSource) myBaseRecord).StatusCode;

				if (myUnderlying == null)
					return StatusCode.Downloading;

				if (((StatusSource) myBaseRecord).StatusCode != StatusCode.Downloading)
					return ((StatusSource) myUnderlying).StatusCode;

				return StatusCode.Downloading;
			}
		}

		private void DropUnderlyingInstrument()
		{
			if (myUnderlying == null)
				return;

			// Mirrors the subscriptions made in CreateUnderlyingInstrument and lowers the
			// underlying's reference count.
			myUnderlying.FieldsChangedEvent -= new FieldsChangedDelegate(OnUnderlyingFieldsChanged);
			((StatusSource) myUnderlying).StatusChangedEvent -= new StatusChanged(OnUnderlyingStatusChanged);
			((RefCounted) myUnderlying).DecrementRefCount();
			myUnderlying = null;
			DropWorkdayChecker();
		}

		private void CreateWorkdayChecker(SymbolName symName)
		{
			// Disposes any existing checker before replacing it.
			if (myWorkdayChecker != null)
				((IDisposable) myWorkdayChecker).Dispose();

			myWorkdayChecker = RecordAnalyticsManager.Instance.GetWorkdayCheckerFor(symName);
		}

		private void DropWorkdayChecker()
		{
			if (myWorkdayChecker != null)
			{
				((IDisposable) myWorkdayChecker).Dispose();
				myWorkdayChecker = null;
			}
		}

		private void OnUnderlyingFieldsChanged(Record underRecord, RecordField[] changedFields)
		{
			SetUnderlyingInstrumentData(underRecord);
		}

		private void makeSureAnalyticsIsCalculated()
		{
			// Execute runs first. If ImpVol is still NaN and the base status is Ok, every input is
			// reloaded (creating the underlying if needed) and ForcedExecute runs. If the base is
			// not Ok, the NaN outputs are left in place.
			myCalculator.Execute();

			if (double.IsNaN(myCalculator.Output.ImpVol.SafeValue))
			{
				if (((StatusSource) myBaseRecord).StatusCode != StatusCode.Ok)
					return;

				if (myUnderlying == null)
					CreateUnderlyingInstrument(myBaseRecord);

				SetBaseInstrumentData(myBaseRecord);

				if (myUnderlying != null)
					SetUnderlyingInstrumentData(myUnderlying);

				myCalculator.ForcedExecute();
			}
		}

		protected override object ReadOutputField(RecordField field)
		{
			// Runs on every output read, so each field read triggers at least one Execute.
			makeSureAnalyticsIsCalculated();

			if (field == BlackScholesRecordFields.ImpVol)
				return new TVolatility(myCalculator.Output.ImpVol.SafeValue);

			if (field == BlackScholesRecordFields.Delta)
			{
				// Non-options report a delta of 1.0 instead of a calculator value; ThDelta below
				// works the same way.
				if (IsOption(myBaseRecord))
					return new TGreek(myCalculator.Output.Delta.SafeValue);
				return new TGreek(1.0);
			}

			if (field == BlackScholesRecordFields.Gamma)
				return new TGreek(myCalculator.Output.Gamma.SafeValue);

			if (field == BlackScholesRecordFields.Rho)
				return new TGreek(myCalculator.Output.Rho.SafeValue);

			if (field == BlackScholesRecordFields.Theta)
				return new TGreek(myCalculator.Output.Theta.SafeValue, true);

			if (field == BlackScholesRecordFields.Vega)
				return new TGreek(myCalculator.Output.Vega.SafeValue, true);

			if (field == BlackScholesRecordFields.TheoreticalPrice)
				return new Price(myCalculator.Output.TheoreticalPrice.SafeValue);

			if (field == BlackScholesRecordFields.OldSetIV)
				return new TVolatility(myCalculator.Output.OldSetIV.SafeValue);

			if (field == BlackScholesRecordFields.ThDelta)
			{
				if (IsOption(myBaseRecord))
					return new TGreek(myCalculator.Output.ThDelta.SafeValue);
				return new TGreek(1.0);
			}

			if (field == BlackScholesRecordFields.ThGamma)
				return new TGreek(myCalculator.Output.ThGamma.SafeValue);

			if (field == BlackScholesRecordFields.ThRho)
				return new TGreek(myCalculator.Output.ThRho.SafeValue);

			if (field == BlackScholesRecordFields.ThTheta)
				return new TGreek(myCalculator.Output.ThTheta.SafeValue, true);

			if (field == BlackScholesRecordFields.ThVega)
				return new TGreek(myCalculator.Output.ThVega.SafeValue, true);

			if (field == BlackScholesRecordFields.BidImpVol)
				return new TVolatility(myCalculator.Output.BidImpVol.SafeValue);

			if (field == BlackScholesRecordFields.AskImpVol)
				return new TVolatility(myCalculator.Output.AskImpVol.SafeValue);

			if (field == BlackScholesRecordFields.UnderlyingPrice)
			{
				// For non-options, UnderlyingPrice is undefined and InOutOfMoneyPercent is NaN.
				if (!IsOption(myBaseRecord))
					return Price.UNDEFINED;
				return new Price(myCalculator.Output.UnderlyingPrice.SafeValue);
			}

			if (field == BlackScholesRecordFields.InOutOfMoneyPercent)
			{
				if (!IsOption(myBaseRecord))
					return double.NaN;
				return myCalculator.Output.InOutOfMoneyPercent.SafeValue;
			}

			// Fields outside the output list read as null.
			return null;
		}

		private bool isOptionLastDefined()
		{
			return ((Price) myBaseRecord.ReadField(StandardRecordFields.LAST)).IsDefined();
		}

		private double ReadUnderlyingPriceAsDouble()
		{
			if (myUnderlying == null)
				return double.NaN;

			// The underlying price always comes from RECENT, whatever field the user chose for the
			// underlying ImpVol price.
			object price = ReadInputPriceAsDouble(myUnderlying, StandardRecordFields.RECENT);
			if (price == null)
				return double.NaN;

			return (double) price;
		}

		private double ReadUnderlyingImpVolPriceAsDouble()
		{
			if (myUnderlying == null)
				return double.NaN;

			return ReadPriceAsDouble(myUnderlying, myUnderImpVolPriceFieldName);
		}

		private double ReadUnderlyingBidPriceAsDouble()
		{
			if (myUnderlying == null)
				return double.NaN;

			object price = ReadInputPriceAsDouble(myUnderlying, StandardRecordFields.BID);
			if (price == null)
				return double.NaN;

			return (double) price;
		}

		private double ReadUnderlyingAskPriceAsDouble()
		{
			if (myUnderlying == null)
				return double.NaN;

			object price = ReadInputPriceAsDouble(myUnderlying, StandardRecordFields.ASK);
			if (price == null)
				return double.NaN;

			return (double) price;
		}

		/// <summary>
		/// Finds days to expiry as of the previous working day. It starts one calendar day before
		/// the day implied by DTE and steps back until the checker reports a working day. With DTE
		/// 11 before a Friday expiry and weekends non-working, the start falls on a Sunday and
		/// moves back to the Friday, returning 14. When expiration or the checker is missing, or
		/// after more than 100 steps, it returns DTE minus one.
		/// </summary>
		private int calcOldSetDte(Record record)
		{
			int dte = (int) record.ReadField(StandardRecordFields.DTE);
			// An undefined DTE is passed through unchanged rather than shifted.
			if (Value.IsUndefined(dte))
				return dte;

			Date expiration = (Date) record.ReadField(StandardRecordFields.EXPIRATION);
			if (expiration.IsUndefined)
				return dte - 1;

			if (myWorkdayChecker == null)
				return dte - 1;

			Date day = expiration - (dte + 1);
			int steps = 0;
			while (!myWorkdayChecker.IsWorkingDay(day))
			{
				day -= 1;
				steps++;
				if (steps > 100)
					return dte - 1;
			}

			return expiration - day;
		}

		private int calcOldSetDteTd(Record record)
		{
			// The trading-day count for the previous session is taken as DTE_TD minus one, and an
			// undefined value is passed through unchanged.
			int dteTd = (int) record.ReadField(StandardRecordFields.DTE_TD);
			if (Value.IsUndefined(dteTd))
				return dteTd;

			return dteTd - 1;
		}

		private void SetBaseInstrumentData(Record record)
		{
			// Non-option records leave the calculator untouched.
			if (!IsOption(record))
				return;

			// The pricing strategy is chosen once by instrument kind. If none of the three kinds
			// match, the calculator stays uninitialized and the choice is retried on the next
			// call.
			if (!myCalculator.IsInitialized())
			{
				bool isUserDefinedVolatility = false;
				if (IsFutureOption(record))
					myCalculator.SetCalculator(new FuturesBlackScholesCalculator(false, isUserDefinedVolatility));
				else if (IsEquityOption(record))
					myCalculator.SetCalculator(new StockBlackScholesCalculator(isUserDefinedVolatility));
				else if (IsIndexOption(record))
					myCalculator.SetCalculator(new IndicesBlackScholesCalculator(isUserDefinedVolatility));
			}

			// BlockEvent and UnblockEvent bracket the assignments so that the option inputs are
			// updated as one group.
			myCalculator.Input.Option.BlockEvent();

			myCalculator.Input.Option.Premium.Value = ReadPriceAsDouble(record, myOptionImpVolPriceFieldName);
			((ValueWithEvent) myCalculator.Input.Option.Strike).ObjValue = ReadInputPriceAsDouble(record, StandardRecordFields.STRIKE);
			((ValueWithEvent) myCalculator.Input.Option.DTE).ObjValue = ReadInputIntAsDouble(record, StandardRecordFields.DTE);
			((ValueWithEvent) myCalculator.Input.Option.DTE_TD).ObjValue = ReadInputIntAsDouble(record, StandardRecordFields.DTE_TD);

			Date expiration = (Date) ReadInputField(record, StandardRecordFields.EXPIRATION);
			((ValueWithEvent) myCalculator.Input.Option.ExpiryDate).ObjValue = expiration.ToDateTime().Date;

			string optionType = ReadInputField(record, StandardRecordFields.OPTION_TYPE) as string;
			// Put status is taken from the OPTION_TYPE prefix, so "PUT" or "OP…" is a put and a
			// null type is treated as a call; the IS_PUT field is not consulted here.
			bool isPut = optionType != null && (optionType.StartsWith("P") || optionType.StartsWith("OP"));
			myCalculator.Input.Option.IsPut.Value = isPut;

			myCalculator.Input.Option.IsYieldBased.Value = (bool) ReadInputField(record, StandardRecordFields.IS_YIELD_BASED);
			myCalculator.Input.Option.DTEUsesTradingDays.Value = (bool) ReadInputField(record, StandardRecordFields.IS_DTE_USES_TRDAYS);
			myCalculator.Input.Option.InstrumentType.Value = (InstrumentType) record.ReadField(StandardRecordFields.TYPE);
			((ValueWithEvent) myCalculator.Input.Option.OldSet).ObjValue = ReadInputPriceAsDouble(record, StandardRecordFields.PREV_SETTLE);
			((ValueWithEvent) myCalculator.Input.Option.OldSet_DTE).ObjValue = (double) calcOldSetDte(record);
			((ValueWithEvent) myCalculator.Input.Option.OldSet_DTE_TD).ObjValue = (double) calcOldSetDteTd(record);
			((ValueWithEvent) myCalculator.Input.Option.Bid).ObjValue = ReadInputPriceAsDouble(record, StandardRecordFields.BID);
			((ValueWithEvent) myCalculator.Input.Option.Ask).ObjValue = ReadInputPriceAsDouble(record, StandardRecordFields.ASK);

			myCalculator.Input.Option.UnblockEvent();
		}

		private void SetUnderlyingInstrumentData(Record record)
		{
			myCalculator.Input.Underlying.BlockEvent();

			object multiplier = ReadInputPriceAsDouble(record, StandardRecordFields.STRIKE);
			((ValueWithEvent) myCalculator.Input.Underlying.GammaMultiplierExp).ObjValue = multiplier;
			// These helpers read myUnderlying rather than the record argument; the two are the
			// same object when this is called through OnUnderlyingFieldsChanged.
			myCalculator.Input.Underlying.Price.Value = ReadUnderlyingPriceAsDouble();
			myCalculator.Input.Underlying.ImpVolPrice.Value = ReadUnderlyingImpVolPriceAsDouble();
			((ValueWithEvent) myCalculator.Input.Underlying.OldSet).ObjValue = ReadInputPriceAsDouble(record, StandardRecordFields.PREV_SETTLE);
			myCalculator.Input.Underlying.Bid.Value = ReadUnderlyingBidPriceAsDouble();
			myCalculator.Input.Underlying.Ask.Value = ReadUnderlyingAskPriceAsDouble();

			// Dividend inputs are filled only when an underlying is attached, and the casts expect
			// DIVIDEND, DIVIDEND_INTERVAL and XDIV_DATE to hold values.
			if (myUnderlying != null)
			{
				myCalculator.Input.InterestRate.DividendPrice.Value = (double) ReadInputPriceAsDouble(myUnderlying, StandardRecordFields.DIVIDEND);
				myCalculator.Input.InterestRate.DivCycle.Value = (int) ReadInputField(myUnderlying, StandardRecordFields.DIVIDEND_INTERVAL);
				myCalculator.Input.InterestRate.DivDate.Value = ((Date) ReadInputField(myUnderlying, StandardRecordFields.XDIV_DATE)).ToDateTime();
			}

			myCalculator.Input.Underlying.UnblockEvent();
		}

		protected override bool IsUsingDefaultParameters
		{
			get {return myUseDefaultParams;}
		}

		private void OnDefaultParamsChanged(object sender, EventArgs e)
		{
			// Only records that follow the defaults take the template's new values; records with
			// imported parameters keep their own.
			if (myUseDefaultParams)
				ParameterValues = ParameterDefaultValues;
		}

		public override bool ImportSignature(string[] strParams, out string errText)
		{
			// An empty parameter list means returning to the template defaults and always succeeds
			// with empty error text.
			if (strParams.Length == 0)
			{
				myUseDefaultParams = true;
				ParameterValues = ParameterDefaultValues;
				errText = "";
				return true;
			}

			myUseDefaultParams = false;
			return base.ImportSignature(strParams, out errText);
		}

		public override string ExportSignature()
		{
			// Records on defaults export only the template name, without parameter values;
			// ExportFullSignature always returns the base format.
			if (myUseDefaultParams)
				return Name;

			return ExportFullSignature();
		}

		public string ExportFullSignature()
		{
			return base.ExportSignature();
		}
	}
}
