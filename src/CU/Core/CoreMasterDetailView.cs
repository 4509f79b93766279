namespace CU.Core;

/// <summary>
/// This is an implementation of view on array of details that are grouped with masters.
/// </summary>
public class CoreMasterDetailView<TMaster, TDetail> : ICoreMasterDetailView<TMaster, TDetail>
{
  /// <summary>
  /// Creates view by specifying arrays explicitly
  /// </summary>
  public CoreMasterDetailView(int legsPerDetail, ICoreArrayViewT<TMaster> masters, ICoreArrayViewT<TDetail> details, ICoreArrayViewT<int> masterEnds )
  {
    // The four views are kept by reference, not copied, so later changes to them show through this
    // view.
    myLegsPerDetail = legsPerDetail;
    myMasters = masters;
    myDetails = details;
    myMasterEnds = masterEnds;
  }

  /// <summary>
  /// Builds the flat details and master end offsets from per-master detail arrays via
  /// CoreMasterDetail, then shares them.
  /// </summary>
  public CoreMasterDetailView(int legsPerDetail, ICoreArrayViewT<TMaster> masters, ICoreArrayViewT<ICoreArrayViewT<TDetail>> details) :
    this(new CoreMasterDetail<TMaster, TDetail>(legsPerDetail, masters, details))
  { }

  /// <summary>
  /// Creates another view on the same grouped master detail structure
  /// </summary>
  public CoreMasterDetailView(ICoreMasterDetailView<TMaster, TDetail> view)
  {
    // Shares the same underlying arrays as the given view; nothing is copied.
    myLegsPerDetail = view.LegsPerDetail;
    myMasters = view.Masters;
    myDetails = view.Details;
    myMasterEnds = view.MasterEnds;
  }

  public int LegsPerDetail { get { return myLegsPerDetail; } }

  public ICoreArrayViewT<TMaster> Masters { get { return myMasters; } }

  public ICoreArrayViewT<TDetail> Details { get { return myDetails; } }

  public ICoreArrayViewT<int> MasterEnds { get { return myMasterEnds; } }

  /// <summary>
  /// Same object as Masters, exposed through the untyped view interface.
  /// </summary>
  public ICoreArrayView ObjMasters { get { return myMasters; } }

  public ICoreArrayView ObjDetails { get { return myDetails; } }

  /// <summary>
  /// Array of mains (non-empty under main hierarchy or without main hierarchy)
  /// </summary>
  ICoreArrayViewT<TMaster> myMasters;

  ICoreArrayViewT<TDetail> myDetails;

  ICoreArrayViewT<int> myMasterEnds;

  /// <summary>
  /// Constant value recording number of data elements of each detail data element
  /// </summary>
  int myLegsPerDetail;

};
