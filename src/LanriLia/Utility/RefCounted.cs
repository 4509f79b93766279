using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

using CommonUtility;
using LanriLia.Utility.Serialization;

/**
 * This module defines an interface called RefCounted.
 *
 * RefCounted is a minimalist garbage collection mechanism for memory
 * allocated outside of the influence of the garbage collector (e.g.
 * shared memory, graphic memory, core dump-type code where having an
 * object in memory suddenly not get freed suddenly is considered
 * non-ideal behavior the the vendor).
 *
 * RefCounted is minimally intrusive.  The only change that this API
 * forces on the user is on the deserialization side.  If you use
 * the convenient interface RefCountedImpl and the supplied api for
 * serialization/deserialization/rpc all of the reference counting is
 * done for you in the background, and you do not need to know about it.
 *
 * In deserialization mode, all reference counts are incremented by 1
 * and then "finish deserialization" is called after all objects have
 * been deserialized.  Finish deserialization decrements all reference
 * counts on all objects.  This has the nice effect of trimming off
 * cyclical reference counts.
 *
 * Bugs:
 *
 *   * Object destruction is completely not thread safe.
 *
 *   * There is currently no way to disable reference counting.  Proper
 *     behavior is assumed.  All objects created will have a reference
 *     count of 1 outside of deserialization.
 */

namespace LanriLia.Utility
{
    /// <summary>
    /// Raised after dispose() when a count drops to zero.
    /// </summary>
    public delegate void RefCountedDisposed( RefCounted rc );

    /**
     * All objects that want to be reference counted must implement
     * this interface.
     *
     * DecrementRefCount is the only dangerous method here, most of
     * the time you won't have to call it yourself.
     *
     * Always use IncrementRefCount() when making a copy of a
     * RefCounted object.  This will keep the object alive in memory
     * until DecrementRefCount is called the same amount of times as
     * IncrementRefCount.
     */
    public interface RefCounted
    {
        int RefCount
        {
            get;
        }
        void IncrementRefCount();
        void DecrementRefCount();
    
        event RefCountedDisposed Disposed;
    }

    /**
     * A very basic reference counted implementation.  This just has to
     * implement two methods and you're done.
     */
    [Serializable]
    public abstract class RefCountedImpl : MarshalByRefObject, RefCounted
    {
        /// <summary>
        /// Kept out of the stream. Formatters create objects without running a constructor, so a
        /// deserialized instance starts at 0 until RefCountedSurrogate raises it.
        /// </summary>
        [NonSerialized]
        int myRefCount;

        /// <summary>
        /// A new object starts at 1, the reference held by its creator.
        /// </summary>
        protected RefCountedImpl()
        {
            myRefCount = 1;
        }

        protected RefCountedImpl( int forcedRefCount )
        {
            myRefCount = forcedRefCount;
        }

        protected abstract void dispose();

        /**
         * This has been overridden to ensure that different applications can share reference 
         * counted objects across channels.
         */
        public override object InitializeLifetimeService()
        {
            // A null lease means remoting never expires a proxy to this object, which leaves its
            // lifetime to the reference count.
            return null;
        }

        public virtual void IncrementRefCount()
        {
            myRefCount++;
        }

        /// <summary>
        /// dispose() and Disposed run only when the count reaches exactly 0. Later decrements go
        /// negative without running them again.
        /// </summary>
        public virtual void DecrementRefCount()
        {
            myRefCount--;
            if( myRefCount==0 )
            {
                dispose();
    
                // Subscribers are notified only after dispose() has finished.
                if( Disposed!=null )
                    Disposed(this);
            }
        }

        public int RefCount
        {
             get
             {
                 return GetRefCount();
             }
        }

        public int GetRefCount()
        {
            return myRefCount;
        }
        
        public event RefCountedDisposed Disposed;
    }

    /**
     * Receives notification once deserialization has finished.
     */
    public interface DeserializationFinalizationPackage
    {
        /**
         * This is called only if deserialization is successful.
         */
        void FinishDeserialization();
    }

    /**
     * This surrogate selector acts as a filter/dispatcher of sorts.
     *
     * It keeps a list of created objects which is used by FinishDeserialization()
     * to call DecrementRefCount on all objects created (this removes cyclical dependencies).
     *
     * It looks at the interface that is being requested and if it is RefCounted
     * based, it creates the RefCountedSurrogate as the surrogate.
     * Otherwise it falls through to the next selector.
     */
    public class RefCountedSurrogateSelector : ConvenientSurrogateSelectorBase, DeserializationFinalizationPackage
    {
        /**
         * This is the list containing all objects created by
         * different surrogates that called back to the
         * RefCountedSurrogateSelector.
         *
         * SetObjectData will add the list and
         * FinishDeserialization() will decrement all
         * refcounts in the list by one.
         */
        ArrayList myObjects;

        /// <summary>
        /// The same list is handed to every surrogate this selector creates, so all objects from
        /// one deserialization collect here.
        /// </summary>
        public RefCountedSurrogateSelector()
        {
            myObjects = new ArrayList();
        }

        /// <summary>
        /// For a RefCounted class, this wraps whatever the chained selector would return, so that
        /// handling still runs while every object passes through RefCountedSurrogate.SetObjectData.
        /// </summary>
        public override ISerializationSurrogate GetSurrogate( Type type, StreamingContext context, out ISurrogateSelector selector )
        {
            Param.NotNull( type, context );

            // Fall thru if this is an interface, the BinaryFormatter currently does
            // not call this surrogate properly if this is the case.
            if( type.IsInterface )
            {
                selector = null;
                return null;
            }

            ISurrogateSelector nextSelector;
            ISerializationSurrogate surrogate;
            ISurrogateSelector newSelector;
            // handle object specific 
            if( typeof( RefCounted ).IsAssignableFrom( type ) )
            {
                // Both stay null when nothing is chained, and RefCountedSurrogate then reads and
                // writes the fields itself.
                nextSelector = null;
                surrogate = null;
                newSelector = GetNextSelector();
                if( newSelector != null )
                    surrogate = newSelector.GetSurrogate( type, context, out nextSelector );

                selector = this;
                return new RefCountedSurrogate( surrogate,
                                                nextSelector,
                                                myObjects );
            }
            else 
            {
                // pass it up the chain
                ISurrogateSelector ns = GetNextSelector();
                if( ns != null )
                    return ns.GetSurrogate( type, context, out selector );
                selector = null;
                return null;
            }
        }

        /**
         * I have implemented both of these methods, this'll be a
         * matter of policy.  FinishDeserialization gets called
         * automatically after deserialization, which always seems
         * to be the correct time to call DecrementAll, but here
         * we are implementing this method for the case where
         * concurrency is preferred to correctness.
         */
        public void DecrementAll()
        {
            DecrementAll(true);
        }
        
        /// <summary>
        /// With true, objects at count 1 are skipped, so cleanup never drives a count to zero. For
        /// example, counts 1, 2, 3 become 1, 1, 2. With false every listed object loses one and
        /// those at 1 are disposed. The list is not cleared, so a second call decrements again.
        /// </summary>
        public void DecrementAll(bool onlyRefCountsGT1)
        {
            foreach( RefCounted refCounted in myObjects )
                if( !onlyRefCountsGT1 || refCounted.RefCount > 1 )
                    refCounted.DecrementRefCount();
        }

        #region RefCountedPackage Members

        public void FinishDeserialization()
        {
            // Uses the guarded overload, so an object held only by the deserialized graph keeps a
            // count of 1.
            DecrementAll();
        }

        #endregion
    }
    
    /**
     * RefCountedSurrogate will try to find an ISerializeable object if possible
     * and will fall back to field serialization if one is not present.
     */
    public class RefCountedSurrogate : ISerializationSurrogate
    {
        /**
         * The next thing that needs to try to process this
         * object, if needed.
         */
        ISurrogateSelector myTargetSelector;

        /**
         * The next thing that needs to take care of this
         * object.  If this is null, the fields are handled
         * by this class directly.
         */
        ISerializationSurrogate myTargetSurrogate;

        /**
         * List of objects created during deserialization.  This
         * is only used for cleanup, when FinishDeserialization() is
         * called on the RefCountedSurrogateSelector.
         */
        ArrayList myObjects;

        /**
         * This is the constructor that gets called by 
         * RefCountedSurrogateSelector.GetSurrogate.
         */
        public RefCountedSurrogate( ISerializationSurrogate targetSurrogate,
                                    ISurrogateSelector targetSelector,
                                    ArrayList objects )
        {
            // targetSurrogate and targetSelector may be null when the selector had nothing
            // chained.
            myTargetSurrogate = targetSurrogate;
            myTargetSelector = targetSelector;
            myObjects = objects; // we need to put things in it...
        }

        /**
         * This is called when it's time to serialize one of our types.
         */
        public void GetObjectData( object obj,
                                   SerializationInfo info,
                                   StreamingContext context )
        {
            // A null info makes this a no-op.
            if( info == null )
                return;

            // see if we have a target surrogate
            if( myTargetSurrogate != null )
            {
                myTargetSurrogate.GetObjectData( obj, info, context );
            }
            else
            {
                // first: ISerializable
                if( obj is ISerializable )
                {
                    (obj as ISerializable).GetObjectData( info, context );
                    return;
                }

                // otherwise do the field serialization thing... 
                FieldInfo[] theFields = SerializationHelpers.GetSerializableFields(
                                                               obj.GetType() );

                // add all the fields
                object[] fOut = FormatterServices.GetObjectData( obj, theFields );
                // Keys combine the field name with the declaring type's depth, so same-named
                // fields at different inheritance levels do not collide.
                for( int i = 0; i < theFields.Length; ++i )
                    info.AddValue( SerializationHelpers.GetFieldNameForSerialization( theFields[i] ), fOut[i] );
            }
        }

        /**
         * This is called during deserialization by the formatter
         */
        public object SetObjectData( object obj,
                                     SerializationInfo info,
                                     StreamingContext context,
                                     ISurrogateSelector selector )
        {
            // With no info the object is returned untouched and is not added to the cleanup list.
            if( info == null )
                return obj;
            
            // see if we have a target surrogate
            if( myTargetSurrogate != null )
            {
                // The target surrogate's return value is ignored. obj itself is the object counted
                // and listed below.
                myTargetSurrogate.SetObjectData( obj, info, context, myTargetSelector );
            }
            else
            {            
                // the first thing that we're going to try is ISerializable...
                if( obj is ISerializable )
                {
                    // invoke the serialization constructor...
                    SerializationHelpers.GetISerializationConstructor( obj.GetType() )
                        .Invoke(
                            obj,
                            new object[] { info, context } );
                }
                else
                {
                    // try it as a field-serializable class...
                    FieldInfo[] theFields = SerializationHelpers.GetSerializableFields( obj.GetType() );
                    foreach( FieldInfo field in theFields )
                    {
                        string name = SerializationHelpers.GetFieldNameForSerialization( field );
                        // Primitive fields are requested in their own type so GetValue converts
                        // them. Other fields are read as object and assigned directly.
                        object o = info.GetValue( name, field.FieldType.IsPrimitive ? field.FieldType : typeof(object) );
                        field.SetValue( obj, o );
                    }
                }
            }

            // An object still at 0 is raised to 1, the same count a constructed object starts
            // with. Every RefCounted result is listed so FinishDeserialization can trim extra
            // counts.
            if( obj is RefCounted )
            {
                RefCounted refCounted = (RefCounted) obj;

                // increment if needed.
                if( refCounted.RefCount == 0 )
                    refCounted.IncrementRefCount();

                // add the object to the cleanup list
                myObjects.Add( refCounted );
            }

            return obj;
        }
    }
}
