/*
 * Presents an ICoreArrayViewT as if its elements ran in reverse by wrapping a forward CoreIterator
 * and translating every call. Moves go the opposite way, before-first and after-last swap, and
 * indices pass through flipIndex in both directions.
 */
using System.Collections;
using System.Collections.Generic;


namespace CU.Core {

public class CoreReversedListIterator<T> : ICoreIteratorT<T> {
    private ICoreIteratorT<T> myInner;


    public CoreReversedListIterator(ICoreArrayViewT<T> view, int index) { myInner = new CoreIterator<T>(view, index); }

    protected CoreReversedListIterator(CoreReversedListIterator<T> other) { myInner = other.myInner.Clone(); }
    void System.IDisposable.Dispose() { /* nothing to do */ }
    public int Count { get { return myInner.Count; } }

    public int CurrentIndex { get { return flipIndex(myInner.CurrentIndex); } }

    public bool IsCurrentValid { get { return myInner.IsCurrentValid; } }
    public bool IsBeforeFirst { get { return myInner.IsAfterLast; } }
    public bool IsAfterLast { get { return myInner.IsBeforeFirst; } }

    /// <summary>
    /// Moves the inner iterator to position Count, which flipIndex maps to reversed index -1, the
    /// slot before the first reversed element.
    /// </summary>
    public void Reset() { myInner.MoveTo(myInner.Count); }
    public bool MoveTo(int index) { return myInner.MoveTo(flipIndex(index)); }
    public bool MoveFirst() { return myInner.MoveLast(); }
    public bool MoveLast() { return myInner.MoveFirst(); }

    public bool MoveNext() { return myInner.MovePrev(); }
    public bool MovePrev() { return myInner.MoveNext(); }

    public void MoveBeforeFirst() { myInner.MoveAfterLast(); }
    public void MoveAfterLast() { myInner.MoveBeforeFirst(); }

    public T Current { get { return myInner.Current; } }
    object IEnumerator.Current { get { return Current; } }

    /// <summary>
    /// Maps between reversed and inner indices and is its own inverse; with Count 5, index 0
    /// becomes 4 and 4 becomes 0, while -1 and 5 swap.
    /// </summary>
    private int flipIndex(int index) { return myInner.Count - index - 1; }

    public ICoreIteratorT<T> Clone() { return new CoreReversedListIterator<T>(this); }
    ICoreIterator ICoreIterator.Clone() { return Clone(); }
}

} // namespace CU.Core
