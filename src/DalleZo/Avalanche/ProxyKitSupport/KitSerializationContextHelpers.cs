/*
 * Carries Kit references through .NET serialization by storing them in the IDictionary that a
 * StreamingContext holds as its Context, with the base kit under the key typeof(Kit) and the local
 * kit under the string "LocalKit". ProxyRecord wraps a base Record for a ProxyRecordFacet, holding
 * one reference on it, caching its symbol and snapshot flag, and re-raising its field and status
 * events with itself as sender. When serialized it writes only the base record. On the way back,
 * the constructor finds its parent facet through the ProxyKit resolved from the context, and
 * OnDeserialization then takes the reference, refills the caches, subscribes and reports to the
 * parent.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;

using DalleZo.Utility;

using CommonUtility;
using SRS = System.Runtime.Serialization;

using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;

namespace DalleZo.Avalanche.ProxyKitSupport
{
    public class KitSerializationContextHelpers
    {
        #region OBJECT CROSSING

        /// <summary>
        /// Every accessor here casts context.Context to IDictionary, so the context must have been
        /// built with a dictionary or the cast throws.
        /// </summary>
        public static Kit GetBaseKitFromStreamingContext(SRS.StreamingContext context)
        {
            IDictionary dict = (IDictionary)context.Context;
            Kit baseKit = (Kit)dict[typeof(Kit)];
            return baseKit;
        }

        public static void SetBaseKitIntoStreamingContext(SRS.StreamingContext context, Kit baseKit)
        {
            IDictionary dict = (IDictionary)context.Context;
            dict[typeof(Kit)] = baseKit;
        }

        /// <summary>
        /// The local kit uses a string key rather than a type key, so it never collides with the
        /// base kit entry in the same dictionary.
        /// </summary>
        public static Kit GetLocalKitFromStreamingContext(SRS.StreamingContext context)
        {
            IDictionary dict = (IDictionary)context.Context;
            Kit localKit = (Kit)dict["LocalKit"];
            return localKit;
        }

        public static void SetLocalKitIntoStreamingContext(SRS.StreamingContext context, Kit localKit)
        {
            IDictionary dict = (IDictionary)context.Context;
            dict["LocalKit"] = localKit;
        }

        /// <summary>
        /// Removes only the local kit entry, so the base kit stays available to later objects in
        /// the same stream.
        /// </summary>
        public static void ClearLocalKitFromStreamingContext(SRS.StreamingContext context)
        {
            IDictionary dict = (IDictionary)context.Context;
            if (dict.Contains("LocalKit"))
            {
                dict.Remove("LocalKit");
            }
        }

        /// <summary>
        /// Prefers the ProxyKit reached through a local kit that implements IHeldByProxyKit. Any
        /// other local kit, or none at all, falls back to the shared spare ProxyKit.
        /// </summary>
        internal static ProxyKit GetProxyKitFromStreamingContext(SRS.StreamingContext context)
        {
            Kit localKit = GetLocalKitFromStreamingContext(context);
            IHeldByProxyKit subObject = localKit as IHeldByProxyKit;
            if (subObject == null)
            {
                // We are only expected to be objects from another Kit's throughwith this
                // if situation, so this is a wind up for future expansion.

                if (ourSpareProxyKit == null)
                {
                    // The spare is built lazily from the base kit of whichever context first needs
                    // it. With no base kit it stays null and null is returned, which ProxyRecord's
                    // deserialization constructor cannot use.
                    Kit baseKit = GetBaseKitFromStreamingContext(context);
                    if (baseKit != null)
                    {
                        ourSpareProxyKit = new ProxyKit(baseKit);
                    }
                }
                return ourSpareProxyKit;
            }
            return subObject.GetProxyKitInternal();
        }

        /// <summary>
        /// Stores the proxy kit's dynamic proxy as the local kit, so that object is what
        /// GetProxyKitFromStreamingContext later inspects for IHeldByProxyKit.
        /// </summary>
        internal static void SetProxyKitIntoStreamingContext(SRS.StreamingContext context, ProxyKit proxyKit)
        {
            SetLocalKitIntoStreamingContext(context, proxyKit.GetDynamicProxy());
        }

        /// <summary>
        /// Static, so one spare serves every context in the process. Once set it is never replaced,
        /// and later base kits passed to either creation path are ignored.
        /// </summary>
        private static ProxyKit ourSpareProxyKit = null;
        public static void ForceSpareProxyKitCreation(Kit baseKit)
        {
            if (ourSpareProxyKit == null)
            {
                ourSpareProxyKit = new ProxyKit(baseKit);
            }
        }

        /// <summary>
        /// The SpareProxyKit gives proxied Kit values without IHeldByProxyKit interfaces 
        /// a place to turn for their dynamic proxies.
        /// </summary>
        public static Kit GetSpareDynamicProxyKit()
        {
            // Returns null until ForceSpareProxyKitCreation or a context fallback has created the
            // spare.
            if (ourSpareProxyKit != null)
            {
                return ourSpareProxyKit.GetDynamicProxy();
            }
            return null;
        }

        #endregion OBJECT CROSSING
    }

    #region PROXIES

    [Serializable()]
    public class ProxyRecord : IDisposable, Record, SRS.ISerializable, SRS.IDeserializationCallback
    {
        /// <summary>
        /// Takes one reference on the base record and starts its own count at one. Dispose later
        /// releases that single base reference.
        /// </summary>
        public ProxyRecord(ProxyRecordFacet parent, Record baseRecord)
        {
            myParent = parent;
            myBaseObject = baseRecord;
            myBaseObject.IncrementRefCount();
            myRefCount = 1;

            // The cached symbol lets ReadField answer SYMBOL even after Dispose has dropped the
            // base record.
            mySymbolName = (SymbolName)myBaseObject.ReadField(StandardRecordFields.SYMBOL);
            myAmISnapshot = myBaseObject.IsSnapshot;

            SubscribeToBaseEvents();
        }

        public Record BaseObject
        {
            get
            {
                return myBaseObject;
            }
        }

        /// <summary>
        /// Only the base record and parent are restored here. The reference, caches and event
        /// subscriptions wait for OnDeserialization, because the deserialized base record may not
        /// be fully built while this constructor runs.
        /// </summary>
        public ProxyRecord(SRS.SerializationInfo info, SRS.StreamingContext context)
        {
            ProxyKit proxyKit = KitSerializationContextHelpers.GetProxyKitFromStreamingContext(context);

            myParent = proxyKit.RecordFacet;

            myBaseObject = (Record)info.GetValue("BaseObject", typeof(object));

            myRefCount = 1;
        }

        #region IDeserializationCallback Members

        /// <summary>
        /// Repeats the normal constructor's setup, then passes this record to the parent facet's
        /// JustDeserialized.
        /// </summary>
        public void OnDeserialization(Object sender)
        {
            myBaseObject.IncrementRefCount();

            mySymbolName = (SymbolName)myBaseObject.ReadField(StandardRecordFields.SYMBOL);
            myAmISnapshot = myBaseObject.IsSnapshot;

            SubscribeToBaseEvents();

            myParent.JustDeserialized(this);
        }

        #endregion
        #region ISerializable Members

        /// <summary>
        /// Writes only the base record; the parent, counts and cached values are rebuilt from the
        /// context and the base record.
        /// </summary>
        public void GetObjectData(SRS.SerializationInfo info, SRS.StreamingContext context)
        {
            info.AddValue("BaseObject", myBaseObject);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes before releasing the base reference. The null check makes a second call do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (myBaseObject != null)
            {
                UnsubscribeFromBaseEvents();
                myBaseObject.DecrementRefCount();
                myBaseObject = null;
            }
        }

        #endregion

        #region Record Members

        public RecordField[] GetFields()
        {
            return myBaseObject.GetFields();
        }

        public object ReadField(RecordField field)
        {
            if (field == StandardRecordFields.SYMBOL)
                return mySymbolName;
            // After Dispose, non-symbol fields read as the undefined value for the field's type
            // instead of touching the base record.
            if (myBaseObject == null)
                return Value.GetUndefinedFor(field.FieldType);
            return myBaseObject.ReadField(field);
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        public bool Initialized
        {
            get
            {
                return myBaseObject.Initialized;
            }
        }

        public bool IsSnapshot
        {
            get
            {
                return myAmISnapshot;
            }
            // Writes through to the base record and updates the cached flag that the getter
            // returns.
            set
            {
                myBaseObject.IsSnapshot = value;
                myAmISnapshot = value;
            }
        }
        public void Refresh()
        {
            myBaseObject.Refresh();
        }

        #endregion

        #region RefCounted Members

        /// <summary>
        /// Counting only reports the old and new values to the parent facet. This record takes no
        /// action itself when the count reaches zero.
        /// </summary>
        public void IncrementRefCount()
        {
            int oldRefCount = myRefCount;
            myRefCount++;
            myParent.RefCountChanged(this, oldRefCount, myRefCount);
        }

        public void DecrementRefCount()
        {
            int oldRefCount = myRefCount;
            myRefCount--;

            myParent.RefCountChanged(this, oldRefCount, myRefCount);
        }

        public int RefCount
        {
            get
            {
                return myRefCount;
            }
        }

        #endregion

        #region StatusSource Members

        public StatusCode StatusCode
        {
            get
            {
                // A disposed record reports Error.
                if (myBaseObject != null)
                    return myBaseObject.StatusCode;
                return StatusCode.Error;
            }
        }

        public StatusDescription StatusDescription
        {
            get
            {
                return myBaseObject.StatusDescription;
            }
        }

        public event StatusChanged StatusChangedEvent;

        #endregion

        private void SubscribeToBaseEvents()
        {
            myBaseObject.FieldsChangedEvent += new FieldsChangedDelegate(BaseObject_FieldsChangedEvent);
            myBaseObject.StatusChangedEvent += new StatusChanged(BaseObject_StatusChangedEvent);
        }

        private void UnsubscribeFromBaseEvents()
        {
            // Removal with fresh delegates works because delegates compare equal when they share
            // target and method.
            myBaseObject.FieldsChangedEvent -= new FieldsChangedDelegate(BaseObject_FieldsChangedEvent);
            myBaseObject.StatusChangedEvent -= new StatusChanged(BaseObject_StatusChangedEvent);
        }

        /// <summary>
        /// Re-raises with this proxy as sender, so subscribers see the proxy rather than the
        /// wrapped base record.
        /// </summary>
        private void BaseObject_FieldsChangedEvent(Record record, RecordField[] changedFields)
        {
            if (FieldsChangedEvent != null)
            {
                FieldsChangedEvent(this, changedFields);
            }
        }

        private void BaseObject_StatusChangedEvent(StatusSource source)
        {
            if (StatusChangedEvent != null)
            {
                StatusChangedEvent(this);
            }
        }



        #region Instance vars

        private ProxyRecordFacet myParent;
        private Record myBaseObject;
        private int myRefCount;
        private SymbolName mySymbolName;
        private bool myAmISnapshot;

        #endregion Instance vars
        #region Internal

        public Record BaseRecord
        {
            get
            {
                return myBaseObject;
            }
        }

        /// <summary>
        /// Follows BaseRecord through nested ProxyRecords to the first non-proxy: proxy A over
        /// proxy B over plain record R returns R. A non-proxy or null argument comes back
        /// unchanged, and a disposed proxy in the chain ends the walk with null.
        /// </summary>
        public static Record FindBaseNonProxyRecord(Record record)
        {
            Record baseNonProxyRecord = record;
            ProxyRecord proxyRecord = baseNonProxyRecord as ProxyRecord;
            while (proxyRecord != null)
            {
                baseNonProxyRecord = proxyRecord.BaseRecord;
                proxyRecord = baseNonProxyRecord as ProxyRecord;
            }
            return baseNonProxyRecord;
        }

        #endregion Internal
    }

    #endregion PROXIES
}
