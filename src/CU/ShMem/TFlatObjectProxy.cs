/*
 * Wraps an inner flat object and forwards the flat-object, child and load/save members to it.
 * Handle, pointer and var-view accessors first call the virtual applyInnerChanges hook, so a
 * subclass can push pending state into the inner object before it is read. SetInner disposes any
 * previous owned inner object before adopting a new one, and the ownership flag decides whether
 * DisposeInner disposes the inner object or only drops it.
 */
namespace CU.ShMem
{
  /// <summary>
  /// To wrap external data with xfil interface.
  /// </summary>
  public class TFlatObjectProxy
    : IFlatObject
      , IFlatChild
      , IStrLoadSave
      , IStrSave
      , IFlatLoad
  {
    public TFlatObjectProxy(
        IFlatObject inner = null
      , bool ownsInner = false)
      => SetInner(inner, ownsInner);

    public virtual void Dispose()
      => DisposeInner();

    public void Release()
      => myInner.Release();
    
    public bool IsNull
      => myInner.IsNull;

    public bool NotNull
      => myInner.NotNull;

    public FlatType FlatType
      => myInner.FlatType;

    public FlatType StrongType
      => myInner.StrongType;

    /// <summary>
    /// The hook runs before every handle, pointer or view is taken, so callers see the inner object
    /// after pending changes.
    /// </summary>
    public FlatHandle GetHandle(bool addRef = true)
    {
      applyInnerChanges();
      return myInner.GetHandle(addRef);
    }
    public FlatPtr GetPtr(bool addRef)
    {
      applyInnerChanges();
      return myInner.GetPtr(addRef);
    }
    public FlatPtr PeekPtr()
    {
      applyInnerChanges();
      return myInner.PeekPtr();
    }
    public TVarView GetVarView()
    {
      applyInnerChanges();
      return myInner.GetVarView();
    }

    /// <summary>
    /// Does nothing by default; subclasses override it.
    /// </summary>
    protected virtual void applyInnerChanges()
    {
    }

    /// <summary>
    /// The child members cast the inner object to IFlatChild, so an inner object without that
    /// interface throws InvalidCastException.
    /// </summary>
    public void SetParent(IFlatParent parent, int parentIndex)
      => ((IFlatChild)myInner).SetParent(parent, parentIndex);

    public IFlatParent Parent
      => ((IFlatChild)myInner).Parent;

    public int ParentIndex
      => ((IFlatChild)myInner).ParentIndex;
    public FlatHandle ResolveHandle(FlatHandle topParentHandle)
      => ((IFlatChild)myInner).ResolveHandle(topParentHandle);
    /// <summary>
    /// A record link resolves the same way as a handle under a top parent.
    /// </summary>
    public FlatHandle ResolveRecordLinkHandle(FlatHandle recordHandle)
      => ResolveHandle( recordHandle);

    #region Inner handling
    protected void SetInner(IFlatObject inner, bool ownsInner = true)
    {
      // Disposing first means replacing an owned inner object never leaves the old one undisposed.
      DisposeInner();
      myInner = inner;
      myOwnsInner = ownsInner;
    }
   
    protected void DisposeInner()
    {
      // With no inner object this does nothing; an inner object that is not owned is only dropped.
      if(myInner != null)
      {
        if(myOwnsInner)
        {
          myInner.Dispose();
        }
        myInner = null;
      }
    }

    protected IFlatObject PeekInner()
      => myInner;
    #endregion

    #region IStrLoadSave
    public virtual bool Load(StrReader rd)
    {
      // Fails when there is no inner object or it is null.
      if(myInner == null || NotNull == false)
      {
        return false;
      }
      return myInner.Load(rd);
    }

    public virtual void Save(StrWriter wr)
    {
      // Writes a null marker when there is nothing to save, so the output always has an entry for
      // this object.
      if(myInner != null && NotNull)
      {
        myInner.Save(wr);
      }
      else
      {
        StrLoadSave.TNull.Save(wr);
      }
    }
    #endregion

    #region IFlatLoad
    public virtual bool Load(FlatHandle h)
    {
      // Unlike the string Load, this checks only for a missing inner object, not for a null one.
      if(myInner == null)
      {
        return false;
      }
      return myInner.Load(h);
    }
    #endregion

    private IFlatObject myInner;

    private bool myOwnsInner;
  }
}
