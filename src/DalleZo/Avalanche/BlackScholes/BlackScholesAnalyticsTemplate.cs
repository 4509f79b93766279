/*
 * Supplies the Black Scholes analytics definition: the input fields a record must provide, the
 * outputs it produces, and a default parameter set of option rate, dividend rate and two
 * price-field names. Each new BlackScholesRecord starts from those defaults. A static instance,
 * assigned by every constructor or created lazily, exposes the defaults through static properties.
 * Setting ParameterDefaultValues calls OnDefaultAnalyticsParametersChanged and then raises the
 * static DefaultRatesChangedEvent with null sender and arguments.
 */
using System;
using System.Collections;
using CommonUtility;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche.BlackScholes
{
	public class BlackScholesAnalyticsTemplate : RecordAnalyticsTemplate
	{
		/// <summary>
		/// Every constructor overwrites this, so it refers to the most recently constructed
		/// template, not necessarily the first.
		/// </summary>
		internal static BlackScholesAnalyticsTemplate ourInstance;

		private InterestRateInput	myDefaultInput = new InterestRateInput();
		/// <summary>
		/// Price-field names are stored as strings and resolved through RecordAnalyticsManager only
		/// when read; "Recent" matches the starting value BlackScholesRecord uses.
		/// </summary>
		private string				myDefaultOptionImpVolPriceFieldName = "Recent";
		private string				myDefaultUnderImpVolPriceFieldName = "Recent";

		public BlackScholesAnalyticsTemplate()
		{
			ourInstance = this;
		}

		public override string Name
		{
			get {return "Black Scholes";}
		}

		public override RecordField[] InputRecordFields
		{
			get
			{
				return new RecordField[]
				{
					StandardRecordFields.TYPE,
					StandardRecordFields.UND_INSTRUMENT,
					StandardRecordFields.STRIKE,
					StandardRecordFields.LAST,
					StandardRecordFields.DTE,
					StandardRecordFields.DTE_TD,
					StandardRecordFields.IS_PUT,
					StandardRecordFields.IS_DTE_USES_TRDAYS,
					StandardRecordFields.IS_YIELD_BASED,
					StandardRecordFields.PREV_SETTLE,
					StandardRecordFields.BID,
					StandardRecordFields.ASK
				};
			}
		}

		public override RecordField[] OutputRecordFields
		{
			get
			{
				return new RecordField[]
				{
					BlackScholesRecordFields.ImpVol,
					BlackScholesRecordFields.Delta,
					BlackScholesRecordFields.Gamma,
					BlackScholesRecordFields.Rho,
					BlackScholesRecordFields.Theta,
					BlackScholesRecordFields.Vega,
					BlackScholesRecordFields.TheoreticalPrice,
					BlackScholesRecordFields.OldSetIV,
					BlackScholesRecordFields.ThDelta,
					BlackScholesRecordFields.ThGamma,
					BlackScholesRecordFields.ThRho,
					BlackScholesRecordFields.ThTheta,
					BlackScholesRecordFields.ThVega,
					BlackScholesRecordFields.BidImpVol,
					BlackScholesRecordFields.AskImpVol,
					BlackScholesRecordFields.InOutOfMoneyPercent,
					BlackScholesRecordFields.UnderlyingPrice
				};
			}
		}

		public override RecordAnalytics NewRecordAnalytics(Record record)
		{
			// Assigning ParameterValues runs the record's setter, which skips work when the
			// defaults already match the record's starting values.
			return new BlackScholesRecord(record, this) {ParameterValues = ParameterDefaultValues};
		}

		public override string[] ParameterNames
		{
			// The order here (two rates, then two price-field names) must match ParameterDomains,
			// ParameterDefaultValues and the record's ParameterValues.
			get {return new string[] {"Option interest rate", "Dividend interest rate", "Option ImpVol Price", "Underlying ImpVol Price"};}
		}

		public override bool HasWhatIf()
		{
			return false;
		}

		public override void WhatIf()
		{
		}

		public override void WhatIf(AnalyticsRecordProxy recordProxy)
		{
			recordProxy.ExportSignature();
		}

		/// <summary>
		/// Collects the name of every base record field whose type is Price, appends the extra
		/// names and sorts them all; for example Recent, Bid plus OldSet, RecSet become Bid,
		/// OldSet, Recent, RecSet.
		/// </summary>
		private string[] getAllPriceFieldNames(params string[] extraNames)
		{
			ArrayList names = new ArrayList();
			foreach (RecordField field in RecordAnalyticsManager.Instance.BaseRecordFields)
			{
				if (field.FieldType == typeof(Price))
					names.Add(field.Name);
			}

			names.AddRange(extraNames);
			names.Sort();
			return (string[]) names.ToArray(typeof(string));
		}

		private ValueDomain getAllPriceFieldNamesDomain()
		{
			// OldSet and RecSet are offered as choices alongside the Price fields.
			string[] names = getAllPriceFieldNames("OldSet", "RecSet");
			return new ValueDomain(typeof(string), "", names);
		}

		/// <summary>
		/// Resolves by name alone; baseRecord does not affect the result.
		/// </summary>
		internal RecordField GetPremiumField(string fldName, Record baseRecord)
		{
			return RecordAnalyticsManager.Instance.GetFieldByName(fldName);
		}

		internal RecordField GetFieldByName(string fldName)
		{
			return RecordAnalyticsManager.Instance.GetFieldByName(fldName);
		}

		/// <summary>
		/// Returns the LAST field's name for future options and for every other instrument type.
		/// </summary>
		internal string GetProfessionalDefaultPremiumFldName(Record baseRecord)
		{
			if ((InstrumentType) baseRecord.ReadField(StandardRecordFields.TYPE) == InstrumentType.FUTUREOPTION)
				return StandardRecordFields.LAST.Name;

			return StandardRecordFields.LAST.Name;
		}

		public override ValueDomain[] ParameterDomains
		{
			get
			{
				ValueDomain priceFieldsDomain = getAllPriceFieldNamesDomain();
				// One domain object is shared by both price-field parameters.
				return new ValueDomain[] {((ValueWithEvent) myDefaultInput.Option).Domain, ((ValueWithEvent) myDefaultInput.Dividend).Domain, priceFieldsDomain, priceFieldsDomain};
			}
		}

		public override object[] ParameterDefaultValues
		{
			get
			{
				return new object[] {((ValueWithEvent) myDefaultInput.Option).ObjValue, ((ValueWithEvent) myDefaultInput.Dividend).ObjValue, myDefaultOptionImpVolPriceFieldName, myDefaultUnderImpVolPriceFieldName};
			}
			set
			{
				// Values must arrive in ParameterNames order: two rates, then two field-name
				// strings.
				Param.Check(value.Length == 4, "Invalid number of parameters");
				((ValueWithEvent) myDefaultInput.Option).ObjValue = value[0];
				((ValueWithEvent) myDefaultInput.Dividend).ObjValue = value[1];
				myDefaultOptionImpVolPriceFieldName = (string) value[2];
				myDefaultUnderImpVolPriceFieldName = (string) value[3];
				OnDefaultAnalyticsParametersChanged();

				// The static event has no subscribers until something attaches, so it is checked
				// for null before being raised.
				if (DefaultRatesChangedEvent != null)
					DefaultRatesChangedEvent(null, null);
			}
		}

		internal static BlackScholesAnalyticsTemplate Instance
		{
			get
			{
				// The constructor stores itself in ourInstance, so the created object need not be
				// kept here.
				if (ourInstance == null)
					new BlackScholesAnalyticsTemplate();
				return ourInstance;
			}
		}

		public static double DefaultInterestRate
		{
			// Goes through Instance, so the first read of a default can construct a template.
			get {return Instance.myDefaultInput.Option.Value;}
		}

		public static double DefaultDividendRate
		{
			get {return Instance.myDefaultInput.Dividend.Value;}
		}

		public static RecordField DefaultOptionImpVolPriceField
		{
			get {return RecordAnalyticsManager.Instance.GetFieldByName(Instance.myDefaultOptionImpVolPriceFieldName);}
		}

		public static RecordField DefaultUnderImpVolPriceField
		{
			get {return RecordAnalyticsManager.Instance.GetFieldByName(Instance.myDefaultUnderImpVolPriceFieldName);}
		}

		public static event EventHandler DefaultRatesChangedEvent;
	}
}
