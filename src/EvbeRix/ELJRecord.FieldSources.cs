using System;
using System.Collections.Generic;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmaf.tuple;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.SingleDayHistoricRecord;
using Price = DalleZo.Avalanche.Price;

namespace EvbeRix
{
	public partial class ELJRecord
	{
		/// <summary>
		/// Reads a field from the source that serves it: a "source." companion field gives the name of its field's
		/// source; "welsalio." twins and fields sourced "WELSALIO" come from the WELSALIO record of the symbol's
		/// market id, fields sourced "Recognition" from the recognition record, the history-dependent changes from
		/// the single-day historic records, and the fields mapped to the ELJ active record from that record, rounded
		/// to the symbol's precision. Anything not available yet gives the undefined value of the field's type.
		/// </summary>
		public object ReadField(RecordField field)
		{
			RecordField sourcedField;
			if (ourFieldBySourceField.TryGetValue(field, out sourcedField))
			{
				return SourceOf(sourcedField);
			}

			if (myRecord == null)
			{
				Connect();
				if (myRecord == null)
				{
					return Value.GetUndefinedFor(field.FieldType);
				}
			}

			// A symbol the user is not entitled to has an error record and reads from no other source either.
			if (myRecord is ErrorEmptyRecord)
			{
				return Value.GetUndefinedFor(field.FieldType);
			}

			// WELSALIO fields asked for before the market id was known: the record is made once it is.
			if (myWELSALIOFieldsRequested && myWELSALIORecord == null)
			{
				ConnectWELSALIO();
			}

			RecordField welsalioField;
			if (field.Name.StartsWith("welsalio.") && ourWELSALIOSourcedFieldsByName.ContainsKey(field.Name) &&
			    ourWELSALIOFieldsByName.TryGetValue(field.Name.Substring("welsalio.".Length), out welsalioField))
			{
				return ReadWELSALIOField(welsalioField);
			}

			if (ourHistoryDependentFields.Contains(field))
			{
				return ReadHistoryBasedField(field);
			}

			switch (SourceOf(field))
			{
				case "WELSALIO":
					if (ourWELSALIOFieldsByName.ContainsKey(field.Name))
					{
						return ReadWELSALIOField(field);
					}
					break;
				case "Recognition":
					if (ourRecognitionFieldsMap.ContainsKey(field.Name))
					{
						return ReadRecognitionField(field);
					}
					break;
			}

			ActiveField activeField;
			if (!ourToELJFieldMap.TryGetValue(field, out activeField))
			{
				ourToELJDynamicFieldMap.TryGetValue(field, out activeField);
			}
			if (activeField == null)
			{
				return Value.GetUndefinedFor(field.FieldType);
			}

			myFieldsToRead.Add(field);
			object value = myRecord.ReadField(activeField);
			// A value the ELJ record does not hold yet is the undefined value of a value-typed field (analytics unbox them)
			// or of a text field ("": callers read text fields such as the eSignal key without a null check).
			if (value == null && (field.FieldType.IsValueType || field.FieldType == typeof(string)))
			{
				return Value.GetUndefinedFor(field.FieldType);
			}
			if (value is double && !double.IsNaN((double)value) && !double.IsInfinity((double)value))
			{
				return RoundDouble((double)value);
			}
			// The ELJ record holds prices as its own (jmaf) prices; the record fields' type is Avalanche's Price.
			if (value is com.dallezo.jmaf.util.ConstPrice)
			{
				return RoundPrice(new Price(((com.dallezo.jmaf.util.ConstPrice)value).Value));
			}
			// The ELJ record holds symbols as text; the symbol fields are read as symbol names.
			if (value is string && field.FieldType == typeof(SymbolName))
			{
				return new SymbolName((string)value);
			}
			// The category is read as the instrument type and times as Avalanche's dates; the option flags' bits are
			// not known here, so the flag fields read as not set.
			if (field == StandardRecordFields.TYPE)
			{
				return InstrumentTypeOf(value as int? ?? StandardActiveFields.CATEGORY_UNDEFINED);
			}
			if (value is DateTime && field.FieldType == typeof(DalleZo.Utility.Date))
			{
				return new DalleZo.Utility.Date((DateTime)value);
			}
			if (field.FieldType == typeof(bool) && !(value is bool))
			{
				return false;
			}
			return value;
		}

		private static InstrumentType InstrumentTypeOf(int category)
		{
			switch (category)
			{
				case StandardActiveFields.CATEGORY_FUTURE: return InstrumentType.FUTURE;
				case StandardActiveFields.CATEGORY_FUTUREOPTION: return InstrumentType.FUTUREOPTION;
				case StandardActiveFields.CATEGORY_STOCKOPTION: return InstrumentType.EQUITYOPTION;
				case StandardActiveFields.CATEGORY_INDICE: return InstrumentType.INDEX;
				case StandardActiveFields.CATEGORY_MUTUALFUND: return InstrumentType.MUTUALFUND;
				case StandardActiveFields.CATEGORY_MONEYFUND: return InstrumentType.MONEYFUND;
				case StandardActiveFields.CATEGORY_SPREAD: return InstrumentType.SPREAD;
				case StandardActiveFields.CATEGORY_FOREX: return InstrumentType.FXRATE;
				default: return StandardActiveFields.IsStockBasedCategory(category) ? InstrumentType.EQUITY : InstrumentType.UNKNOWN_TYPE;
			}
		}

		/// <summary>
		/// The ELJ record's changed fields, told as the record fields they feed; a new recent price also changes
		/// every history-dependent field, and new names or currency update the ergonomic names and currency.
		/// </summary>
		public void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
		{
			if (record != myRecord)
			{
				return;
			}

			if (!myHaveFormatDef)
			{
				SetRoundingFormat();
			}

			var changed = new List<RecordField>();
			bool namesChanged = false;
			foreach (ActiveField activeField in changedFields)
			{
				List<RecordField> recordFields;
				if (ourFromELJFieldMap.TryGetValue(activeField, out recordFields))
				{
					changed.AddRange(recordFields);
				}
				RecordField dynamicField;
				if (ourFromELJDynamicFieldMap.TryGetValue(activeField, out dynamicField))
				{
					changed.Add(dynamicField);
				}
				if (activeField == StandardActiveFields.RECENT)
				{
					changed.AddRange(ourHistoryDependentFields);
				}
				if (activeField == StandardActiveFields.ForwardRetSym || activeField == StandardActiveFields.SpreadForwardRetSym ||
				    activeField == StandardActiveFields.DESCRIPTION)
				{
					namesChanged = true;
				}
				if (activeField == StandardActiveFields.CURRENCY_CODE)
				{
					string currencyCode = myRecord.ReadField(StandardActiveFields.CURRENCY_CODE) as string;
					if (!String.IsNullOrWhiteSpace(currencyCode) && currencyCode != myCurrencyCode)
					{
						SetCurrencyCode(currencyCode);
					}
				}
			}

			if (namesChanged)
			{
				string forwardRetSym = (myRecord is McSpreadRecord) ?
					myRecord.ReadField(StandardActiveFields.SpreadForwardRetSym) as string
					: myRecord.ReadField(StandardActiveFields.ForwardRetSym) as string;
				string desc = myRecord.ReadField(StandardActiveFields.DESCRIPTION) as string;
				SetErgonomicNames(String.IsNullOrWhiteSpace(forwardRetSym) ? myShortName : forwardRetSym,
				                  String.IsNullOrWhiteSpace(desc) ? myLongName : desc);
			}

			if (changed.Count > 0)
			{
				FieldsChangedEvent?.Invoke(this, changed.ToArray());
			}
		}

		private string SourceOf(RecordField field)
		{
			string source;
			if (myFieldSources.TryGetValue(field, out source) || ourDefaultFieldSources.TryGetValue(field, out source))
			{
				return source;
			}
			return "Connect";
		}

		private object ReadWELSALIOField(RecordField field)
		{
			myWELSALIOFieldsRequested = true;
			if (myWELSALIORecord == null)
			{
				ConnectWELSALIO();
			}
			if (myWELSALIORecord == null || myWELSALIORecord.StatusCode != StatusCode.Ok)
			{
				return Value.GetUndefinedFor(field.FieldType);
			}
			return myWELSALIORecord.ReadField(field);
		}

		/// <summary>
		/// The WELSALIO record is asked for by the symbol's market id, once the ELJ record has told it.
		/// </summary>
		private void ConnectWELSALIO()
		{
			if (mySkipReadingWELSALIOFields || myKit.WELSALIORecordFacet == null || ShouldResolveWELSALIOMarketId() ||
			    myWELSALIOMarketId == Int32.MinValue)
			{
				return;
			}
			myWELSALIORecord = myKit.WELSALIORecordFacet.GetRecordFor(new SymbolName(myWELSALIOMarketId.ToString()), myAmISnapshot);
			myWELSALIORecord.FieldsChangedEvent += OnWELSALIOFieldsChanged;
			myWELSALIORecord.StatusChangedEvent += OnWELSALIOStatusChanged;
		}

		/// <summary>
		/// Recognition fields come from the recognition record of the symbol; a forward symbol is first resolved by
		/// the ELJ record, and its resolved short name is then used.
		/// </summary>
		private object ReadRecognitionField(RecordField field)
		{
			myRecognitionFieldRequested = true;
			if (myRecognitionRecord == null)
			{
				if (myKit.RecognitionRecordFacet == null || ShouldResolveRecognitionForward())
				{
					return Value.GetUndefinedFor(field.FieldType);
				}
				SymbolName symbol = mySymbolIsForward ? new SymbolName(myShortName) : mySymbolName;
				myRecognitionRecord = myKit.RecognitionRecordFacet.GetRecordFor(symbol, myAmISnapshot);
				myRecognitionRecord.FieldsChangedEvent += OnRecognitionFieldsChanged;
				myRecognitionRecord.StatusChangedEvent += OnRecognitionStatusChanged;
			}
			return myRecognitionRecord.ReadField(ourRecognitionFieldsMap[field.Name]);
		}

		/// <summary>
		/// A change against the close of the field's reference day (year, quarter, month, week, n months or n years
		/// ago), from the single-day historic record of that day.
		/// </summary>
		private object ReadHistoryBasedField(RecordField field)
		{
			if (myYTDDate == DateTime.MinValue)
			{
				CreateHistoricDates();
			}
			DateTime forWhen = ReferenceDateFor(field);
			SingleDayHistoricRecord rec;
			if (!myHistoricRecords.TryGetValue(forWhen, out rec))
			{
				SingleDayHistoricRecordFactory.InitializeIfNeeded(myKit);
				rec = SingleDayHistoricRecordFactory.Instance.GetSingleDayHistoricRecordFor(mySymbolName, forWhen);
				rec.FieldsChangedEvent += onHistoricRecordFieldsChanged;
				rec.StatusChangedEvent += onHistoricRecordStatusChanged;
				myHistoricRecords[forWhen] = rec;
			}
			if (rec.StatusCode != StatusCode.Ok || myRecord.Status != 0)
			{
				return Value.GetUndefinedFor(field.FieldType);
			}
			return GetHistoryBasedValue(field, rec);
		}

		private DateTime ReferenceDateFor(RecordField field)
		{
			if (field == StandardRecordFields.YTD_CHANGE || field == StandardRecordFields.YTD_PERCENT_CHANGE) return myYTDDate;
			if (field == StandardRecordFields.MTD_CHANGE || field == StandardRecordFields.MTD_PERCENT_CHANGE) return myMTDDate;
			if (field == StandardRecordFields.QTD_CHANGE || field == StandardRecordFields.QTD_PERCENT_CHANGE) return myQTDDate;
			if (field == StandardRecordFields.FW_CHANGE || field == StandardRecordFields.FW_PERCENT_CHANGE) return myFWDate;
			if (field == StandardRecordFields.FM3_CHANGE || field == StandardRecordFields.FM3_PERCENT_CHANGE) return myFM3Date;
			if (field == StandardRecordFields.FM6_CHANGE || field == StandardRecordFields.FM6_PERCENT_CHANGE) return myFM6Date;
			if (field == StandardRecordFields.FY1_CHANGE || field == StandardRecordFields.FY1_PERCENT_CHANGE) return myFY1Date;
			if (field == StandardRecordFields.FY2_CHANGE || field == StandardRecordFields.FY2_PERCENT_CHANGE) return myFY2Date;
			if (field == StandardRecordFields.FY3_CHANGE || field == StandardRecordFields.FY3_PERCENT_CHANGE) return myFY3Date;
			if (field == StandardRecordFields.FY5_CHANGE || field == StandardRecordFields.FY5_PERCENT_CHANGE) return myFY5Date;
			if (field == StandardRecordFields.FY10_CHANGE || field == StandardRecordFields.FY10_PERCENT_CHANGE) return myFY10Date;
			// FM1_CHANGE, FM1_PERCENT_CHANGE and FM_PERCENT_CHANGE: one month ago.
			return myFM1Date;
		}
	}
}
