/*
 * Streams one market depth field, for one symbol, side and row, as a scalar value. Initialize sets
 * an error status and stops if the user is not entitled to market depth, the symbol is empty or
 * the field and side do not resolve. Otherwise it takes a depth record from
 * MarketDepthRecordFactory, subscribes to its field changes and calls the handler once with all
 * fields. On the ProviderNode thread the handler reads the field, turns Price into double and Date
 * into DateTime, then creates or updates the scalar, notifying only when the value is created or
 * Set returns true. Dispose unsubscribes and decrements the record's reference count.
 */
using System;

using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.MarketDepth;

using DalleZo.Utility;



using CU.ShMem;

using DORLABEX.Base;

using DORLABEX.Core;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.Common.DLValues;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Clients.Kit.Statuses;
using DORLABEX.Clients.Common.Responses;

namespace DORLABEX.Clients.Kit.Responses
{
	public class MarketDepthCellResponse : Response<MarketDepthCellRequest, IKitConnector, IFlatObject>
	{
		/// <summary>
		/// Set by Initialize and read by the handler; both stay null when Initialize fails before
		/// the record is obtained.
		/// </summary>
		private volatile Record m_Record = null;
		private volatile RecordField m_Field = null;
		private volatile bool m_isDisposed = false;


		internal MarketDepthCellResponse(MarketDepthCellRequest request, IKitConnector dp) : base(request, dp)
		{
			return;
		}

		protected override void Initialize(IKitConnector dp, out IFlatObject value, out IDLStatus status)
		{
			value = null;
			string symbol;
			string fieldName;
			string side;

			const string errorMessage = "Not Entitled for Market Depth";
            if (!EnablementsHandler.Instance.AllowMarketDepth)
            {
                var initializationStatus = new SourceStatus(null);
                initializationStatus.SetError(errorMessage);
                status = initializationStatus;
                OnStatusChanged();

                return;
            }

			symbol = Request.Symbol;
			// An empty symbol sets an error status and no record is requested.
			if(symbol.Length == 0) {
				var initializationStatus = new SourceStatus(null);
				initializationStatus.SetError("Missing Symbol Name");
				status = initializationStatus;
				OnStatusChanged();

				return;
			}

			fieldName = Request.Field;
			side = Request.Side;
			// The lookup uses the field name and the side together; null means that pair gives no
			// field.
			m_Field = MarketDepthFields.GetFieldByName(fieldName, side);

			if(m_Field == null) {
				var initializationStatus = new SourceStatus(null);
				initializationStatus.SetError("Invalid field name");
				status = initializationStatus;
				OnStatusChanged();

				return;
			}

			// The factory is set up from the kit's parent before its Instance is used.
			MarketDepthRecordFactory.InitializeIfNeeded(Connector.GetKit().ParentKit);
			m_Record = MarketDepthRecordFactory.Instance.GetMarketDepthRecordFor(new SymbolName(symbol), Request.MDType, Request.Row);

			// The status wraps the record even when the factory returns null.
			status = new SourceStatus(m_Record);
			if(m_Record != null) {
				// The field is read once before subscribing, and the handler is then called
				// directly with every field, so the current value is published without waiting for
				// a change.
				m_Record.ReadField(m_Field);
				m_Record.FieldsChangedEvent += FieldsChangedEvent;
				FieldsChangedEvent(m_Record, m_Record.GetFields());
			}

			return;
		}

		private void FieldsChangedEvent(Record record, RecordField[] changedFields)
		{
			// The disposed flag is checked again after marshalling, because Dispose can run
			// between queueing and running the call.
			if(m_isDisposed) {
				return;
			}
			if(ProviderNode.Instance.InvokeRequired) {
				ProviderNode.Instance.Invoke(() => { FieldsChangedEvent(record, changedFields); });
				return;
			}
			if(m_isDisposed) {
				return;
			}

			// When the status is the "symbol limit reached" error, only the status is passed on
			// and the field is not read.
			if(Status.IsError && "symbol limit reached".Equals(Status.StatusText, StringComparison.OrdinalIgnoreCase) == true) {
				OnStatusChanged();
				return;
			}

			object value;
			if(ReadField(m_Record, m_Field, out value) == true) {
				if(value is Price) {
					Price avPrice = (Price)value;
					value = avPrice.AsDouble;
				}
				else if(value is DalleZo.Utility.Date) {
					DalleZo.Utility.Date avDate = (DalleZo.Utility.Date)value;
					value = avDate.ToDateTime();
				}

				// The scalar is created only on the first non-null value; a null read before then
				// leaves Value null and sends no notification.
				if(Value == null) {
					if(value != null) {
						Value = SMValueFactory.Instance.ConstructScalar(value);
						OnStatusChanged();
					}
				}
				else {
					if(Value.Set(value) == true) {
						OnStatusChanged();
					}
				}
			}

			return;
		}

		/// <summary>
		/// Returns false with a null value when there is no field or the read throws; the exception
		/// is reported through AssertError and not rethrown. A long read for a field declared as
		/// int is narrowed, e.g. 42L becomes 42.
		/// </summary>
		private static bool ReadField(Record record, RecordField field, out object value)
		{
			if(field != null) {
				try {
					value = record.ReadField(field);
					if(field.FieldType == typeof(int) && value is long) {
						value = (int)((long)value);
					}
					return true;
				}
				catch(System.Exception ex) {
					var message = string.Format("An unexpected exception has been thrown while reading RecordField (record: {0}, field: {1}).", record, field?.Name ?? (object)field);
					ex.AssertError(message);
				}
			}

			value = null;
			return false;
		}

		private void DisposeRecord()
		{
			// Unsubscribing and the reference count change run on the ProviderNode thread, the
			// same thread that runs the handler.
			if(ProviderNode.Instance.InvokeRequired) {
				ProviderNode.Instance.Invoke(DisposeRecord);
				return;
			}

			var record = m_Record;
			if(record != null) {
				record.FieldsChangedEvent -= FieldsChangedEvent;
				record.DecrementRefCount();
			}
			return;
		}

		#region IDisposable Support

		protected override void Dispose(bool disposing)
		{
			if(m_isDisposed == false) {
				// The record is released only on an explicit dispose; the flag is set either way,
				// so later handler calls return at once.
				if(disposing) {
					DisposeRecord();
				}

				m_isDisposed = true;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
