
/*
 * Base listener with empty virtual handlers for every array notification, so subclasses override
 * only what they need; each instance takes an ID from a shared static counter when constructed.
 */
namespace CU.Core;

public class CoreArrayListenerBase<T> : ICoreArrayListenerT<T>
{
    private static volatile int ourNextID = 0;
    protected CoreArrayListenerBase()
    {
        ID = GetNextID();
    }
    /// <summary>
    /// Only Attach keeps state: it stores the source for subclasses in SrcArray.
    /// </summary>
    public virtual void Attach(ICoreArrayViewT<T> srcArray) { SrcArray =  srcArray; }
    public virtual void OnBeginUpdate() { }
    public virtual void OnEndUpdate() { }
    public virtual void OnChanging(int index) { }
    public virtual void OnChanged(int index) { }
    public virtual void OnRemoving(int index) { }
    public virtual void OnRemoved(int index) { }

    public virtual void OnInserted(int index) { }
    public virtual void OnSwapping(int i, int j) { }
    public virtual void OnSwapped(int i, int j) { }
    public virtual void OnCleared() { }

    protected ICoreArrayViewT<T> SrcArray { get; set; }
    public int ID { get; private set; }

    /// <summary>
    /// Pre-increments, so the first ID handed out is 1.
    /// </summary>
    public static int GetNextID()
    {
        return ++ourNextID;
    }
}
