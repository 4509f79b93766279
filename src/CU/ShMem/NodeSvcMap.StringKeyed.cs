/*
 * Gives names to the children of a service array. Each child is appended to a wrapped
 * NodeSvcArraySvc and its name to a TStringIndexer, so a name's position in the indexer equals the
 * child's index in the array. All INodeSvc and INodeSvcParent members forward to that array, which
 * also receives the change and info callbacks.
 */
using CU.Core;

namespace CU.ShMem {
  //! Map-like service container. Child services accessed by string key.
  public class NodeSvcMap : CoreRefCountedBaseST, INodeSvcParent, INodeSvc
  {
    ////
    public NodeSvcMap(System.Action<INodeSvc> onChanged, System.Action<INodeSvc> onInfo = null) : base() {
      mySvcArray = new NodeSvcArraySvc(onChanged, onInfo);
      mySvcNameIndexer = new TStringIndexer(true);
    }
    ////
    public static implicit operator NodeSvcArraySvc(NodeSvcMap svcMap) { return svcMap.mySvcArray; }
    /// <summary>
    /// Called through the ref-counted base on release. Nulling the array after disposing it makes a
    /// repeated call do nothing.
    /// </summary>
    protected override void OnReleased() {
      if(mySvcArray != null) {
        mySvcArray.Dispose();
        mySvcArray = null;
      }
    }
    ////
    public int Count { get { return mySvcArray.Count; } }
    public bool ContainsName(TStringParam name) { return mySvcNameIndexer.Contains(name.String); }
    public string GetNameAt(int index) { return mySvcNameIndexer.GetItemAt(index, null); }
    public int IndexOfName(TStringParam name) { return mySvcNameIndexer.IndexOf(name.String); }
    ////
    public INodeSvc GetAt(int index) { return mySvcArray[index]; }
    /// <summary>
    /// Looks the name up first and uses its position as the array index, so this relies on names
    /// and children staying aligned.
    /// </summary>
    public INodeSvc Get(TStringParam name) { return GetAt(IndexOfName(name)); }
    /// <summary>
    /// Assigning a name that is already present goes through Add and is ignored, not replaced.
    /// </summary>
    public INodeSvc this[TStringParam name] { get { return Get(name); } set { Add(name, value); } }
    ////
    public bool Add(TStringParam name, INodeSvc svc) {
      // The service and then its name are both appended, which keeps their positions equal.
      // Anything added to the array directly, such as through the implicit conversion, would break
      // that pairing.
      if(mySvcNameIndexer.Contains(name.String))return false;
      mySvcArray.Add(svc);
      mySvcNameIndexer.Append(name.String);
      return true;
    }
    ////
    public uint ID { get { return mySvcArray.ID; } }
    public bool IsInitialized { get { return mySvcArray.IsInitialized; } }
    public void Deinit() {
      mySvcArray.Deinit();
      // Names are cleared together with the array so old names cannot map onto later children.
      mySvcNameIndexer.Clear();
    }
    ////
    public FlatHandle RqHandle { get { return mySvcArray.RqHandle; } }
    public FlatHandle RpHandle { get { return mySvcArray.RpHandle; } }
    public FlatHandle InfoHandle { get { return mySvcArray.InfoHandle; } }
    public TVarView RqVarView { get { return mySvcArray.RqVarView; } }
    public TVarView RpVarView { get { return mySvcArray.RpVarView; } }
    public TVarView InfoVarView { get { return mySvcArray.InfoVarView; } }
    public INodeSvcParent Parent { get { return mySvcArray.Parent; } set { mySvcArray.Parent = value; } }
    public int ParentIndex { get { return mySvcArray.ParentIndex; } set { mySvcArray.ParentIndex = value; } }
    public INodeSvcListenerSet Listeners { get { return mySvcArray.Listeners; } }
    public bool IsError { get { return mySvcArray.IsError; } }
    public TErrorView ErrorView { get { return mySvcArray.ErrorView; } }
    public System.DateTime LastActivityTime { get { return mySvcArray.LastActivityTime; } }
    //
    public TSvcStatus Status { get { return mySvcArray.Status; } }
    /// <summary>
    /// Reports the runtime type name, so a subclass reports its own class name.
    /// </summary>
    public string SvcName { get { return GetType().Name; } }
    public void OnChanged(INodeSvc svc) { ((INodeSvcParent)mySvcArray).OnChanged(svc); }
    public void OnInfo(INodeSvc svc) { ((INodeSvcParent)mySvcArray).OnInfo(svc); }
    ////
    private NodeSvcArraySvc mySvcArray;
    private TStringIndexer mySvcNameIndexer;
  }
}
