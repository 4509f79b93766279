/*
 * Base for writable views: SetAt silently ignores indices outside 0..Count-1 and otherwise hands
 * the write to the subclass, and SetObjAt reports values that are not T through NotifyInvalidCast.
 */
using System.Runtime.CompilerServices;

namespace CU.Core;

public abstract class CoreArrayRangeBase<T> : CoreArrayViewBase<T>, ICoreArrayRangeT<T>
{
    #region ICoreArrayRangeT
    /// <summary>
    /// Receives only indices that SetAt has already checked.
    /// </summary>
    protected abstract void setValueAt(int index, T value);
    private bool verifyIndex(int index)
    {
        return (index >= 0 && index < Count);
    }

    public void SetAt(int index, T value)
    {
        if (!verifyIndex(index))
            return;

        setValueAt( index, value );
    }

    public void SetObjAt(int index, object objValue)
    {
        if (objValue is T value)
        {
            SetAt(index, value);
            return;
        }

        CoreUtil.NotifyInvalidCast<T>(objValue);
    }
    #endregion ICoreArrayRangeT
 
}
