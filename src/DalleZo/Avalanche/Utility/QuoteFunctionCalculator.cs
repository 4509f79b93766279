/*
 * Computes a quote value from a symbol and an optional field name by subscribing to a live record
 * for that symbol. It fires ValueCalculated again whenever the chosen field or the record status
 * changes. Each CalculateValue call first releases the previous record subscription, so one
 * instance follows one symbol at a time, and Dispose releases the last one. The record comes from
 * the current kit, cast to a RecordFacet.
 */
using System;
using System.Collections.Generic;
using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.SymbolSearch;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Utility
{
	public class QuoteFunctionCalculator : BaseFunctionCalculator, IDisposable
	{
		private RecordSuite.Record myRecord;

		/// <summary>
		/// This is the field reported to listeners. It starts as LAST and is reset to LAST on every
		/// new calculation and on Dispose.
		/// </summary>
		private RecordSuite.RecordField myField = RecordSuite.StandardRecordFields.LAST;


		/// <summary>
		/// One parameter means symbol only. Any other count uses the first two entries, so an empty
		/// list throws.
		/// </summary>
		public override void CalculateValue(List<IExpValue> parameters)
		{
			if (parameters.Count == 1)
				CalculateValue(parameters[0]);
			else
				CalculateValue(parameters[0], parameters[1]);
		}

		public void CalculateValue(IExpValue aSymbol)
		{
			CalculateValue(aSymbol, null);
		}

		public void CalculateValue(IExpValue aSymbol, IExpValue aField)
		{
			// The old record is unhooked and its reference count decremented before a new one is
			// taken. This stops events from a previously followed symbol and keeps the count
			// balanced.
			if (myRecord != null)
			{
				myRecord.StatusChangedEvent -= myRecord_StatusChangedEvent;
				myRecord.FieldsChangedEvent-= myRecord_FieldsChangedEvent;
				myRecord.DecrementRefCount();
				myRecord = null;
			}

			myField = StandardRecordFields.LAST;

			IExpValue aValue = ExpValue.EmptyValue;

			// A non-string or blank symbol subscribes to nothing and fires no result.
			if (aSymbol.IsString && !string.IsNullOrWhiteSpace(aSymbol.AsString))
			{
				if (aField != null && aField.IsString && !string.IsNullOrWhiteSpace(aField.AsString))
				{
					var searchField = RecordFieldSet.MasterSet.FindByRtdName(aField.AsString);
					// An unknown field name fires EmptyValue once and subscribes to no record.
					if (searchField == null)
					{
						FireValueCalculated(this, aValue);
						return;
					}
					else
					{
						myField = searchField;
					}
				}

				myRecord = (CommonExpressionEngineValueLinkFactory.CurrentKit as RecordSuite.RecordFacet).GetRecordFor(new DalleZo.Avalanche.SymbolName(aSymbol.AsString));

				myRecord.StatusChangedEvent += myRecord_StatusChangedEvent;
				myRecord.FieldsChangedEvent += myRecord_FieldsChangedEvent;
				// LAST is read whatever field was chosen. If the record is already Ok, the status
				// handler is called directly so the current value is fired at once rather than on
				// the next change.
				myRecord.ReadField(StandardRecordFields.LAST);
				if (myRecord.StatusCode == StatusCode.Ok)
					myRecord_StatusChangedEvent(myRecord);
			}
		}

		private void myRecord_FieldsChangedEvent(RecordSuite.Record record, RecordSuite.RecordField[] changedFields)
		{
			// Only change batches that include the followed field produce a new value.
			if (Array.IndexOf(changedFields, myField) >= 0)
				FireValueCalculated(this, ExpValueFromFieldValue(myRecord.ReadField(myField), myField.FieldType));
		}

		void myRecord_StatusChangedEvent(DalleZo.Avalanche.StatusSource source)
		{
			// Statuses other than Ok and Error fire nothing.
			if (myRecord.StatusCode == StatusCode.Ok)
				FireValueCalculated(this, ExpValueFromFieldValue(myRecord.ReadField(myField), myField.FieldType));
			else if (myRecord.StatusCode == StatusCode.Error)
				FireValueCalculated(this, ExpValue.EmptyValue);
		}


		#region IDisposable Members

		public void Dispose()
		{
			if (myRecord != null)
			{
				myRecord.StatusChangedEvent -= myRecord_StatusChangedEvent;
				myRecord.FieldsChangedEvent -= myRecord_FieldsChangedEvent;
				myRecord.DecrementRefCount();
				myRecord = null;
				myField = StandardRecordFields.LAST;
			}
		}

		#endregion
	}
}
