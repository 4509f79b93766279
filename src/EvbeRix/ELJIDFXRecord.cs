using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordFunctions;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;

namespace EvbeRix
{
	/// <summary>
	/// Live values for an IDFX currency pair, built from the formula the parser gives for it (as
	/// ELJIDFXTimeSeries does for history); fields, values, status and updates come from the record
	/// of that formula. The kit also hands it out as the pair's ergonomic name, which is the pair
	/// symbol itself, and as the pair's currency code.
	/// </summary>
	public class ELJIDFXRecord : RefCountedStatusSource, Record, ErgonomicName, CurrencyCode
	{
		ELJKit myKit;
		string mySymbol;
		bool myIsSnapshot;
		RecordDataSource myDataSource;
		Record myRecord;

		public event FieldsChangedDelegate FieldsChangedEvent;

		internal ELJIDFXRecord(ELJKit kit, string symbol, bool isSnapshot)
			: base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
		{
			myKit = kit;
			mySymbol = symbol;
			myIsSnapshot = isSnapshot;

			string expr = com.dallezo.jmafkit.marketcenter.IDFXParser.GetExpressionForSymbol(mySymbol);
			// With no formula there is no inner record: the status stays Downloading and the record
			// has no fields.
			if (expr != null)
			{
				myDataSource = RecordExpressionCreator.Create(expr, myKit, true);
				myRecord = myDataSource.GetRecord();
				if (myRecord != null)
				{
					myRecord.IsSnapshot = isSnapshot;
					myRecord.StatusChangedEvent += OnRecord_StatusChangedEvent;
					myRecord.FieldsChangedEvent += OnRecord_FieldsChangedEvent;
					SetStatus(myRecord.StatusCode, myRecord.StatusDescription);
				}
			}
		}

		/// <summary>
		/// The plain symbol text the kit keys this record by.
		/// </summary>
		public string Symbol
		{
			get { return mySymbol; }
		}

		public string ShortName
		{
			get { return mySymbol; }
		}

		public string LongName
		{
			get { return mySymbol; }
		}

		// The names never change.
#pragma warning disable 67
		public event ErgonomicNameChanged ErgonomicNameChanged;
#pragma warning restore 67

		/// <summary>
		/// A pair is priced in its second currency: "EURJPY 24H15-IDFX" gives JPY.
		/// </summary>
		public string Currency
		{
			get { return com.dallezo.jmafkit.marketcenter.IDFXParser.GetCurrencyPair(mySymbol)?.Item2; }
		}

		// The currency never changes.
#pragma warning disable 67
		public event CurrencyCodeChanged CurrencyCodeChanged;
#pragma warning restore 67

		void OnRecord_StatusChangedEvent(StatusSource source)
		{
			SetStatus(source.StatusCode, source.StatusDescription);
		}

		void OnRecord_FieldsChangedEvent(Record record, RecordField[] changedFields)
		{
			if (FieldsChangedEvent != null)
				FieldsChangedEvent(this, changedFields);
		}

		#region Record Members

		public RecordField[] GetFields()
		{
			if (myRecord == null)
				return new RecordField[0];
			return myRecord.GetFields();
		}

		public object ReadField(RecordField field)
		{
			if (myRecord == null)
				return Value.GetUndefinedFor(field.FieldType);
			return myRecord.ReadField(field);
		}

		public bool Initialized
		{
			get { return myRecord != null && myRecord.Initialized; }
		}

		public bool IsSnapshot
		{
			get { return myIsSnapshot; }
			set
			{
				myIsSnapshot = value;
				if (myRecord != null)
					myRecord.IsSnapshot = value;
			}
		}

		public void Refresh()
		{
			if (myRecord != null)
				myRecord.Refresh();
		}

		#endregion

		protected override void dispose()
		{
			if (myRecord != null)
			{
				myRecord.StatusChangedEvent -= OnRecord_StatusChangedEvent;
				myRecord.FieldsChangedEvent -= OnRecord_FieldsChangedEvent;
				myRecord.DecrementRefCount();
				myRecord = null;
			}
			if (myDataSource != null)
			{
				myDataSource.DecrementRefCount();
				myDataSource = null;
			}
		}
	}
}
