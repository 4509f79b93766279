/*
 * Describes service state. TSvcStatus wraps one ESvcStatusID with value equality. TSvcStatusList
 * records the status of indexed child items with a running count per status and derives one
 * composite status from those counts. Update reports whether changing a single item altered that
 * composite.
 */
namespace CU.ShMem {
  //! Service status.
  public struct TSvcStatus {
    public static implicit operator TSvcStatus(ESvcStatusID statusID) { return new TSvcStatus(statusID); }
    ////
    public static readonly TSvcStatus Inactive = ESvcStatusID.Inactive;
    public static readonly TSvcStatus Pending = ESvcStatusID.Pending;
    public static readonly TSvcStatus Fulfilled = ESvcStatusID.Fulfilled;
    public static readonly TSvcStatus Rejected = ESvcStatusID.Rejected;
    public readonly ESvcStatusID ID;
    public TSvcStatus(ESvcStatusID statusID) { ID = statusID; }
    ////
    public bool IsInactive { get { return ID == ESvcStatusID.Inactive; } }
    public bool IsPending { get { return ID == ESvcStatusID.Pending; } }
    public bool IsFulfilled { get { return ID == ESvcStatusID.Fulfilled; } }
    public bool IsRejected { get { return ID == ESvcStatusID.Rejected; } }
    /// <summary>
    /// Resolved means finished either way, fulfilled or rejected.
    /// </summary>
    public bool IsResolved { get { return IsFulfilled || IsRejected; } }
    //
    public override string ToString() {
      switch(ID) {
      case ESvcStatusID.Inactive: return "Inactive";
      case ESvcStatusID.Pending: return "Pending";
      case ESvcStatusID.Fulfilled: return "Fulfilled";
      case ESvcStatusID.Rejected: return "Rejected";
      // Any value outside the four named ones prints as "?".
      default: return "?";
      }
    }
    //
    public static bool operator ==(TSvcStatus s1, TSvcStatus s2) { return s1.ID == s2.ID; }
    public static bool operator !=(TSvcStatus s1, TSvcStatus s2) { return s1.ID != s2.ID; }
    public override bool Equals(object obj) { return obj is TSvcStatus ? ID == ((TSvcStatus)obj).ID : false; }
    public override int GetHashCode() { return (int)ID; }
  }

  //! Service status list.
  public class TSvcStatusList {
    public TSvcStatusList() { }
    //
    public int NInactive, NPending, NFulfilled, NRejected;
    ////
    public void Add(int index, TSvcStatus status) {
      // Items may only be appended in order; an index other than the current count is ignored.
      if(index != myList.Count)return;
      myList.Add(status);
      Increment(status);
    }
    public bool Update(int index, TSvcStatus nextItemStatus) {
      // Out-of-range indexes and, just below, unchanged statuses return false and change nothing.
      if(index < 0 || index >= myList.Count)return false;
      TSvcStatus curItemStatus = myList[index];
      if(nextItemStatus.ID == curItemStatus.ID)return false;
      // Example: items [Fulfilled, Pending] give Pending. Setting index 1 to Rejected leaves
      // Fulfilled 1 and Rejected 1, so the composite becomes Rejected and the call returns true.
      TSvcStatus prevStatus = CompositeStatus;
      myList[index] = nextItemStatus;
      Decrement(curItemStatus.ID);
      Increment(nextItemStatus.ID);
      return prevStatus.ID != CompositeStatus.ID;
    } // Update()
    public void Clear() {
      myList.Clear();
      NInactive = NPending = NFulfilled = NRejected = 0;
    }
    ////
    private void Increment(TSvcStatus status) {
      switch(status.ID) {
      case ESvcStatusID.Inactive: NInactive++; break;
      case ESvcStatusID.Pending: NPending++; break;
      case ESvcStatusID.Fulfilled: NFulfilled++; break;
      case ESvcStatusID.Rejected: NRejected++; break;
      default: break;
      }
    }
    /// <summary>
    /// Unknown status values were never counted by Increment, so they are skipped here too.
    /// TryDecrement also keeps every count from going below zero.
    /// </summary>
    private bool Decrement(TSvcStatus status) {
      switch(status.ID) {
      case ESvcStatusID.Inactive: return TryDecrement(ref NInactive);
      case ESvcStatusID.Pending: return TryDecrement(ref NPending);
      case ESvcStatusID.Fulfilled: return TryDecrement(ref NFulfilled);
      case ESvcStatusID.Rejected: return TryDecrement(ref NRejected);
      default: return false;
      }
    }
    private static bool TryDecrement(ref int value) {
      if(value == 0)return false;
      --value;
      return true;
    }
    ////
    public bool HasInactive { get { return NInactive > 0; } }
    public bool HasPending { get { return NPending > 0; } }
    public bool HasFulfilled { get { return NFulfilled > 0; } }
    public bool HasRejected { get { return NRejected > 0; } }
    public bool IsResolved { get { return !HasInactive && !HasPending; } }
    public bool IsRejected { get { return IsResolved && HasRejected; } }
    /// <summary>
    /// Looks only at pending and rejected items, so [Inactive, Pending] counts as pending here
    /// while CompositeStatus says Inactive.
    /// </summary>
    public bool IsPending { get { return !HasRejected && HasPending; } }
    public bool IsFulfilled { get { return !HasInactive && !HasRejected && !HasPending; } }
    public int Count { get { return myList.Count; } }
    public TSvcStatus this[int index] { get { return myList[index]; } }
    //
    public TSvcStatus CompositeStatus {
      // Precedence is Inactive, then Pending, then Rejected. An empty list therefore reads as
      // Fulfilled, and IsResolved and IsFulfilled are true for it.
      get {
        if(HasInactive)return ESvcStatusID.Inactive;
        if(HasPending)return ESvcStatusID.Pending;
        if(HasRejected)return ESvcStatusID.Rejected;
        return ESvcStatusID.Fulfilled;
      }
    }

    ////
    private System.Collections.Generic.List<TSvcStatus> myList = new System.Collections.Generic.List<TSvcStatus>();
  }
}
