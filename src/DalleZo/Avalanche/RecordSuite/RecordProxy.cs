using System;
using System.Collections;

using DalleZo.Utility;

using CommonUtility;

using DalleZo.Avalanche.KitSupport;

//Namespace = DalleZo.Avalanche.RecordSuite

namespace DalleZo.Avalanche.RecordSuite
{
	#region RecordProxy
    /// <summary>
    /// This proxy allows another object to think that it has a Record object, 
    /// even though in fact it does not, until further determination.  For example 
    /// if someone gets a record via RecordOwner.GetRecord() they are guaranteed 
    /// to receive a ref counted Record, but sometimes it might be booobookey.  
    /// If the proxy has an indeterminant record, what the people that Get'ted 
    /// it can do is safely SetRecord it when needed later.
    /// </summary>
    [Serializable()]
    public class RecordProxy : RefCountedImpl, StatusSource, Record, System.Runtime.Serialization.IDeserializationCallback
	{
		/// <summary>
		/// Holds one reference on the wrapped record; released in SetRecord when swapped and in
		/// dispose.
		/// </summary>
		private Record					myInnerObject;	//Owns Reference
		
		/// <summary>
		/// Starts with no inner record, so every member except GetFields, SetRecord and dispose
		/// dereferences null until SetRecord is called.
		/// </summary>
		public RecordProxy()
		{}
        protected RecordProxy(int forcedRefCount) : base(forcedRefCount)
        {
        }

		public RecordProxy(Record record)
		{
			CommonUtility.Param.NotNull(record);

			// The proxy takes its own reference here; the caller keeps whatever reference it
			// already held.
			record.IncrementRefCount();
			myInnerObject	= record;
            // Binding runs only after the inner record is stored, because the ListensTo handlers
            // subscribe to events of myInnerObject.
            EventBinder.Bind(this, typeof(RecordProxy));
        }

        public Record InnerObject
        {
            get
            {
                return myInnerObject;
            }
        }

        #region SERIALIZATION

        /// <summary>
        /// Could be overridden in sub-classes that make use of existing event subscriptions 
        /// practices in order to detect serialization and subscribe to events at that 
        /// point in time (if done, they should not call base.SubscribeToEventsOnDeserialization()).
        /// If code in sub-classes uses the ListensTo attribute the binding code will be already set 
        /// up for them to not do this (because a call to EventBinder.Unbind() before serialization 
        /// will automatically be a call to EventBinder.Bind() on deserialization).
        /// </summary>
        protected virtual void SubscribeToEventsOnDeserialization()
        {
            EventBinder.Bind(this, typeof(RecordProxy));
        }

        /// <summary>
        /// Consider overriding this for sub-classes as opposed to simply manually implementing ISerializable.
        /// </summary>
        protected virtual void OnDeserialization()
        {
            // The serialized inner record comes back without the reference this proxy owned, so it
            // is taken again here before events are rebound.
            myInnerObject.IncrementRefCount();

            SubscribeToEventsOnDeserialization();
        }

        void  System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization();
        }

        #endregion SERIALIZATION

		public void SetRecord(Record record)
		{
			CommonUtility.Param.NotNull(record);

            // Setting the same record again is a no-op, so no duplicate reference is taken and no
            // change events are raised.
            if (myInnerObject == record)
                return;

            // With no previous record the old status counts as Error, so a new record in any other
            // status raises StatusChangedEvent.
            StatusCode oldStatus = myInnerObject == null ? StatusCode.Error : myInnerObject.StatusCode;

			if (myInnerObject != null)
			{
                // Unbind before releasing the old record so its events stop reaching this proxy
                // once the reference is dropped.
                EventBinder.Unbind(this, typeof(RecordProxy));
				myInnerObject.DecrementRefCount();
                myInnerObject = null;
            }

            if (record != null)
            {
                // Take the reference before storing and binding, so the new record is owned before
                // any handler can fire.
                record.IncrementRefCount();
                myInnerObject = record;
                EventBinder.Bind(this, typeof(RecordProxy));
            }

			// Listeners always get the full field list of the new record, since every field may
			// differ from the old one.
			if (FieldsChangedEvent != null && myInnerObject != null)
				FieldsChangedEvent(this, myInnerObject.GetFields());
			if (StatusChangedEvent != null && myInnerObject != null && myInnerObject.StatusCode != oldStatus)
				OnInnerStatusChanged(this);
		}

        public virtual RecordField[] GetFields()
        {
            // An empty array instead of null lets callers enumerate fields before any record is
            // set.
            if (myInnerObject == null)
                return new RecordField[0];
            else
                return myInnerObject.GetFields();
        }

        public virtual object ReadField(RecordField field)
        {
            return myInnerObject.ReadField(field);
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        [ListensTo("myInnerObject", "FieldsChangedEvent")]
        public void OnFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (FieldsChangedEvent != null)
                FieldsChangedEvent(this, changedFields);
        }

        public bool Initialized
        {
            get
            {
                return myInnerObject.Initialized;
            }
        }

        public bool IsSnapshot
        {
            get
            {
                return myInnerObject.IsSnapshot;
            }
            set
            {
                myInnerObject.IsSnapshot = value;
            }
        }
        public void Refresh()
        {
            myInnerObject.Refresh();
        }

        public StatusCode StatusCode
        {
            get
            {
                return myInnerObject.StatusCode;
            }
        }

        public StatusDescription StatusDescription
        {
            get
            {
                return myInnerObject.StatusDescription;
            }
        }

        public event StatusChanged StatusChangedEvent;

        [ListensTo("myInnerObject", "StatusChangedEvent")]
        public void OnInnerStatusChanged(StatusSource s)
        {
            if (StatusChangedEvent != null)
                StatusChangedEvent(this);
        }

        /// <summary>
        /// Mirrors SetRecord's release path; the null check makes a dispose with no record set do
        /// nothing.
        /// </summary>
        protected override void dispose()
		{
			if (myInnerObject != null)
			{
                EventBinder.Unbind(this, typeof(RecordProxy));
                myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}
        }

        protected internal Record BaseRecord
        {
            get
            {
                return myInnerObject;
            }
        }
    }
    #endregion RecordProxy

    #region SERIALIZTION

    /// <summary>
    /// This subclass of RecordProxy fetches a record given an IKit (actually this class expects
    /// a Kit).  Becuase the IKit itself may have already been proxied for serialization we need to
    /// go through this unfortunately complicated process.  See code in Kit, RecordFacetProxy, and
    /// elsewhere for the rest.
    /// </summary>
    [Serializable()]
    public class SerializableKitRecordProxy : RecordProxy, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
    {
        /// <summary>
        /// Fetches the record for the given symbol from the given kit.
        /// </summary>
        public SerializableKitRecordProxy(SymbolName symbol, Kit kit)
        {
            // The symbol is kept because it is the only state written by GetObjectData; the record
            // is fetched again on the other side.
            mySymbolName = symbol;

            RecordFacet rf = (RecordFacet)kit;
            Record record = rf.GetRecordFor(mySymbolName);
            // GetRecordFor hands back a counted reference and SetRecord takes another, so the
            // fetch's reference is dropped below to leave exactly one.
            SetRecord(record);

            //SetRecord incrementsRefCount when it needs it.  We need to vanish on our own here.
            record.DecrementRefCount();
        }

        /// <summary>
        /// Starts from a forced count of zero; the record is looked up again from the kit stored in
        /// the streaming context under typeof(Kit).
        /// </summary>
        public SerializableKitRecordProxy(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(0)
        {
            mySymbolName = (SymbolName)info.GetValue("mySymbolName", typeof(object));

            IDictionary dict = (IDictionary)context.Context;
            // The context entry is a SerializableKitInterface wrapper; its UnderlyingKit is the
            // real kit used for the lookup.
            Kit baseKit = ((SerializableKitInterface)dict[typeof(Kit)]).UnderlyingKit;

            RecordFacet rf = (RecordFacet)baseKit;
            Record record = rf.GetRecordFor(mySymbolName);
            SetRecord(record);

            //SetRecord incrementsRefCount when it needs it.  We need to vanish on our own here.
            record.DecrementRefCount();
        }

        // To not subscribe to any events.
        protected override void OnDeserialization()
        {
            SubscribeToEventsOnDeserialization();
        }
        /// <summary>
        /// Empty because SetRecord in the constructor has already bound events.
        /// </summary>
        protected override void SubscribeToEventsOnDeserialization()
        {
        }
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization();
        }

        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("mySymbolName", mySymbolName);
        }
        #region INTERNALS

        /// <summary>
        /// This static method should be called once before any of these round trips occur.
        /// </summary>
        public static void Init()
        {
            DalleZo.Avalanche.KitSupport.SerializableKitProxyMethodRegistry.AddMethod(
                typeof(RecordFacet).GetMethod("GetRecordFor", new Type[] { typeof(SymbolName) }),
                new HijackedMethodImplementation(MyHijackedMethodImplementation));
        }

        private static object MyHijackedMethodImplementation(object realObject, object proxy, object[] parameters)
        {
            CommonUtility.Param.NotNull(realObject, proxy);
            CommonUtility.Param.ArrayNotNull(parameters);

            // parameters[0] is the SymbolName argument of GetRecordFor; realObject must be a Kit
            // that is also a RecordFacet.
            SymbolName symbol = (SymbolName)parameters[0];
            Kit realKit = (Kit)realObject;

            return new SerializableKitRecordProxy(symbol, realKit);
        }
        #endregion INTERNALS
        #region INSTANCEVARS

        private SymbolName mySymbolName;
        #endregion INSTANCEVARS
    }

    #endregion SERIALIZTION
}
