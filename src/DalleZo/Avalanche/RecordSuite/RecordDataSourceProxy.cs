/*
 * Stands in for a swappable RecordDataSource. Four placeholder objects are created once per
 * instance, and SetTo repoints them at the record, format definition, ergonomic name and time zone
 * offset of each new inner source. Callers that took placeholders from the getters therefore keep
 * the same objects across swaps. Serialization writes only the inner source, and the
 * deserialization callback replays SetTo to rebuild the placeholders and the reference on the
 * inner source.
 */
using System;

using CommonUtility;

using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

//Namespace = DalleZo.Avalanche.RecordSuite

namespace DalleZo.Avalanche.RecordSuite
{
	/// <summary>
	/// This implementation of RecordDataSource does not dereference the 
	/// Record that it has until setTo() is called with a different object
	/// than it already has.  
	/// 
	/// This is, of course, mutable, unlike most other objects.
	/// </summary>
    [Serializable()]
	public class RecordDataSourceProxy : RefCountedImpl, RecordDataSource, System.Runtime.Serialization.IDeserializationCallback, System.Runtime.Serialization.ISerializable, DomObjectContainer
	{
		public RecordDataSourceProxy()
		{
		}

		public RecordDataSourceProxy(RecordDataSource dataSource)
		{
			CommonUtility.Param.NotNull(dataSource);

			SetTo(dataSource);
		}
        /// <summary>
        /// Field initializers still run here, so the placeholders exist, but nothing is counted or
        /// pointed at the inner source until OnDeserialization.
        /// </summary>
        public RecordDataSourceProxy(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(0)
        {
            myInner = (RecordDataSource)info.GetValue("Inner", typeof(object));
        }

        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("Inner", myInner);
        }

        /// <summary>
        /// The caller receives a counted reference and must release it.
        /// </summary>
        public RecordDataSource GetInner()
        {
            myInner.IncrementRefCount();
            return myInner;
        }

		public void SetTo(RecordDataSource dataSource)
		{
			CommonUtility.Param.NotNull(dataSource);

			// Setting the current source again is a no-op, so no counts change.
			if (dataSource == myInner)
				return;

			// Each getter hands back a counted reference. These are held until the placeholders
			// have been repointed, then released at the end.
			Record oldRecord = dataSource.GetRecord();
			LiveFormatDef oldFormatDef = dataSource.GetFormatDef();
			ErgonomicName oldErgonomicName = dataSource.GetErgonomicName();
			TimeZoneOffset oldTimeZoneOffset = dataSource.GetTimeZoneOffset();

			if (myInner != null)
			{
				myInner.DecrementRefCount();
				myInner = null;
			}

			myRecord.SetRecord(oldRecord);
			myFormatDef.SetLiveFormatDef(oldFormatDef);
			myErgonomicName.SetErgonomicName(oldErgonomicName);
			myTimeZoneOffset.SetTimeZoneOffset(oldTimeZoneOffset);

			myInner = dataSource;
			myInner.IncrementRefCount();

			oldErgonomicName.DecrementRefCount();
			oldFormatDef.DecrementRefCount();
			oldRecord.DecrementRefCount();
			oldTimeZoneOffset.DecrementRefCount();
		}

		#region RecordDataSource Members

		/// <summary>
		/// Each getter returns the long-lived placeholder, not the inner source's own object, with
		/// one added reference owned by the caller.
		/// </summary>
		public Record GetRecord()
		{
			myRecord.IncrementRefCount();
			return myRecord;
		}

		public LiveFormatDef GetFormatDef()
		{
			myFormatDef.IncrementRefCount();
			return myFormatDef;
		}

		public ErgonomicName GetErgonomicName()
		{
			myErgonomicName.IncrementRefCount();
			return myErgonomicName;
		}

		public TimeZoneOffset GetTimeZoneOffset()
		{
			myTimeZoneOffset.IncrementRefCount();
			return myTimeZoneOffset;
		}

		#endregion

		#region RefCountedImpl Overrides
		/// <summary>
		/// Releases the inner source and this object's own reference on each placeholder.
		/// </summary>
		protected override void dispose()
		{
			if (myInner != null)
			{
				myInner.DecrementRefCount();
				myInner = null;
			}
			myRecord.DecrementRefCount();
			myFormatDef.DecrementRefCount();
			myErgonomicName.DecrementRefCount();
			myTimeZoneOffset.DecrementRefCount();
		}
		#endregion RefCountedImpl Overrides

        #region IDeserializationCallback Members

        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            // Re-set up inner object deserialziation.
            if (myInner != null)
            {
                // Clearing myInner first stops SetTo from returning early on the same object, and
                // from releasing a reference this instance never took during deserialization.
                RecordDataSource oldInner = myInner;
                myInner = null;
                SetTo(oldInner);
            }
        }

        #endregion

        #region DomObjectContainer Members

        public void GetDomSubObjects(DomObjectCollection collection)
        {
            collection.Add("Inner", myInner);
        }

        #endregion


		#region Instance vars

		private RecordDataSource myInner;
		private RecordProxy myRecord = new RecordProxy();			//Owns a reference
		private LiveFormatDefPlaceholder myFormatDef = new LiveFormatDefPlaceholder();
		private ErgonomicNamePlaceholder myErgonomicName = new ErgonomicNamePlaceholder();
		private TimeZoneOffsetPlaceholder myTimeZoneOffset = new TimeZoneOffsetPlaceholder();
		#endregion Instance vars
	}
}
