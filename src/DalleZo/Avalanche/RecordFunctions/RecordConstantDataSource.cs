/*
 * Supplies a fixed number as a record, so a constant can sit where price records are expected.
 * RecordConstantDataSource hands out a new RecordConstant on each GetRecord call. It also gives a
 * fixed format definition, a name built from the number and a zero time-zone offset.
 * RecordConstant lists eight standard fields and answers each price field with the same value. Its
 * Refresh does nothing and its StatusCode is always Ok.
 */
using System;
using System.Globalization;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.RecordFunctions
{
	/// <summary>
	/// Record data source representing a scalar constant
	/// Used for example to represent 3 in the equation (Price(&quot;cmedCLZ1:last&quot;) - 3)
	/// </summary>
	[Serializable]
	public class RecordConstantDataSource :
		RefCountedImpl, RecordDataSource
	{
		private double myConstant;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="constant">The constant value of this record data source</param>
		public RecordConstantDataSource(double constant)
		{
			myConstant = constant;
		}

		#region RecordDataSource Members

		public Record GetRecord()
		{
			// Each call builds a fresh record, and no instance is cached or shared between
			// callers.
			return new RecordConstant(myConstant);
		}

		public LiveFormatDef GetFormatDef()
		{
			return new SimpleLiveFormatDef(FormatDefinition.Create(2, 1, 1), StatusCode.Ok);
		}

		public ErgonomicName GetErgonomicName()
		{
			// Invariant culture keeps the decimal point fixed, so 2.5 renders as "2.5" rather than
			// "2,5" under a comma locale; the same text fills both name strings.
			var retVal = new SimpleErgonomicName(myConstant.ToString(CultureInfo.InvariantCulture),
												 myConstant.ToString(CultureInfo.InvariantCulture),
												 StatusCode.Ok);
			// Of the getters here, only this one raises the reference count of the object it
			// returns.
			retVal.IncrementRefCount();
			return retVal;
		}

#pragma warning disable 473, 0108
		public TimeZoneOffset GetTimeZoneOffset()
#pragma warning restore 473, 0108
		{
			return new SimpleTimeZoneOffset(TimeSpan.Zero);
		}
		#endregion

		protected override void dispose()
		{
		}
	}

	/// <summary>
	/// Record representing a scalar constant
	/// Used for example to represent 3 in the equation (Price(&quot;cmedCLZ1:last&quot;) - 3)
	/// </summary>
	[Serializable]
	public class RecordConstant :
		RefCountedImpl, Record
	{
		private double myConstant;
		private StatusDescription myStatusDescription = new SimpleStatusDescription(StatusCode.Ok);

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="constant">The constant value of this record</param>
		public RecordConstant(double constant)
		{
			myConstant = constant;
		}

		#region Record Members

		public RecordField[] GetFields()
		{
			return new[] {
							 StandardRecordFields.LAST,
							 StandardRecordFields.OPEN,
							 StandardRecordFields.HIGH,
							 StandardRecordFields.LOW,
							 StandardRecordFields.NET_CHANGE,
							 StandardRecordFields.LAST_TIME,
							 StandardRecordFields.PREV_SETTLE,
							 StandardRecordFields.RECENT
						 };
		}

		public object ReadField(RecordField field)
		{
			// All seven price fields read as the same constant; for 3, LAST, HIGH and NET_CHANGE
			// each give a Price of 3.
			if (field == StandardRecordFields.LAST ||
				field == StandardRecordFields.OPEN ||
				field == StandardRecordFields.HIGH ||
				field == StandardRecordFields.LOW ||
				field == StandardRecordFields.NET_CHANGE ||
				field == StandardRecordFields.PREV_SETTLE ||
				field == StandardRecordFields.RECENT)
			{
				return new Price(myConstant);
			}
			// LAST_TIME is listed in GetFields, but a constant has no time, so it reads as
			// undefined.
			if (field == StandardRecordFields.LAST_TIME)
			{
				return Value.UndefinedDateTime;
			}
			// Any field not listed in GetFields falls back to the undefined value for its field
			// type.
			return Value.GetUndefinedFor(field.FieldType);
		}

		public event FieldsChangedDelegate FieldsChangedEvent;

		public void Refresh()
		{

		}

#pragma warning disable 0067
		public event StatusChanged StatusChangedEvent;
#pragma warning restore 0067

		public bool Initialized => true;

#pragma warning disable 473, 0108
		public StatusCode StatusCode => StatusCode.Ok;
#pragma warning restore 473, 0108

#pragma warning disable 473, 0108
		public StatusDescription StatusDescription => myStatusDescription;
#pragma warning restore 473, 0108

#pragma warning disable 473, 0108
		public bool IsSnapshot
#pragma warning restore 473, 0108
		{
			get { return false; }
			// The setter ignores its value, so the record always reports that it is not a
			// snapshot.
			set { }
		}

		#endregion

		protected override void dispose()
		{
		}
	}
}
