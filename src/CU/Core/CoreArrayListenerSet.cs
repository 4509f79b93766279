/*
 * Fans each array notification out to a set of listeners and, being a listener itself, can be
 * registered wherever one is expected. Listeners are keyed by ID, so adding one whose ID is
 * already present replaces the earlier entry, and removing an unknown ID does nothing. The set
 * remembers the last source passed to Attach, so listeners added later are attached to that same
 * source.
 */
using System.Collections.Generic;

namespace CU.Core;

internal class CoreArrayListenerSet<T> : CoreArrayListenerBase<T>
{
    Dictionary<int, ICoreArrayListenerT<T>> myListeners = new Dictionary<int, ICoreArrayListenerT<T>>();
    #region ICoreArrayListener
    /// <summary>
    /// Null until Attach runs; listeners added before then are attached with null and receive the
    /// real source when Attach is called.
    /// </summary>
    ICoreArrayViewT<T> mySrcArray;
    public void AddListener(ICoreArrayListenerT<T> listener)
    {
        myListeners[listener.ID] = listener;
        listener.Attach(mySrcArray);
    }
    public void RemoveListener(ICoreArrayListenerT<T> listener)
    {
        myListeners.Remove(listener.ID);
    }

    /// <summary>
    /// Does not call the base, so the inherited SrcArray stays unset and mySrcArray is used
    /// instead.
    /// </summary>
    public override void Attach(ICoreArrayViewT<T> srcArray)
    {
        mySrcArray = srcArray;
        foreach (var listener in myListeners.Values)
            listener.Attach(srcArray);
    }
    public override void OnBeginUpdate()
    {
        foreach (var listener in myListeners.Values)
            listener.OnBeginUpdate();
    }
    public override void OnEndUpdate()
    {
        foreach (var listener in myListeners.Values)
            listener.OnEndUpdate();
    }
    public override void OnChanging(int index)
    {
        foreach (var listener in myListeners.Values)
            listener.OnChanging(index);
    }
    public override void OnChanged(int index)
    {
        foreach (var listener in myListeners.Values)
            listener.OnChanged(index);
    }

    public override void OnRemoving(int index)
    {
        foreach (var listener in myListeners.Values)
            listener.OnRemoving(index);
    }

    public override void OnRemoved(int index)
    {
        foreach (var listener in myListeners.Values)
            listener.OnRemoved(index);
    }

    public override void OnInserted(int index)
    {
        foreach (var listener in myListeners.Values)
            listener.OnInserted(index);
    }

    public override void OnSwapping(int i, int j)
    {
        foreach (var listener in myListeners.Values)
            listener.OnSwapping(i, j);
    }
    public override void OnSwapped(int i, int j)
    {
        foreach (var listener in myListeners.Values)
            listener.OnSwapped(i, j);
    }

    public override void OnCleared()
    {
        foreach (var listener in myListeners.Values)
            listener.OnCleared();
    }
    #endregion ICoreArrayListener
}
