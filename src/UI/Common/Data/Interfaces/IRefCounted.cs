namespace UI.Common.Data.Interfaces
{
    /// <summary>
    /// Callers must pair every IncrementRefCount with one DecrementRefCount; an unmatched call
    /// either keeps the object alive or releases it while a reference is still in use.
    /// </summary>
    public interface IRefCounted
    {
        // method used to increment the reference count for the object. This method 
        // must be used whenever a new variable (either local or incorporated into 
        // another object) is created referring to this object
        void IncrementRefCount();

        // method used to decrement the reference count of this object. This method much
        // be used whenever an existing variable (either local or incorporated into 
        // another object) that was referring to this object is eliminated.
        void DecrementRefCount();

        // returns the current reference count of the encapsulated valu
        int ReferenceCount { get; }
    }
}
