/*
 * Pairs a client service that asks for deltas by process ID, reset flag and field names and gets a
 * string array back with a provider link base that answers such requests. The client reads each
 * request field back from RqView once and caches it for later calls.
 */
using System;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.Quotes;

public class PythonDeltasSvc :
    NodeSvcTT<PythonDeltasSvc, PythonDeltasParams, PythonDeltasParamsView, TStringArrayView, TFlatNullView> {

  public static readonly TSvcType SvcType = new TSvcType(291);

  public static PythonDeltasSvc Construct(int processID, bool reset, TStringArray fieldNames,
      Action<PythonDeltasSvc> onChanged = null, Action<PythonDeltasSvc> onInfo = null) {
    // A null array from the field-name view becomes an empty array. The using block disposes the
    // request right after the service is built, so the service must take what it needs during
    // construction.
    using (var rq = PythonDeltasParams.Construct(processID, reset, fieldNames.GetView().GetStringArray() ?? Array.Empty<string>())) {
      return new PythonDeltasSvc(rq, onChanged, onInfo);
    }
  }

  public PythonDeltasSvc() : base(SvcType) { }
  public PythonDeltasSvc(PythonDeltasParams rq, Action<PythonDeltasSvc> onChanged = null, Action<PythonDeltasSvc> onInfo = null)
      : base(SvcType, rq, onChanged, onInfo) {
  }


  int myProcessID = -1;
  public int ProcessID => getProcessID();

  int getProcessID() {
    if (myProcessID < 0)
      myProcessID = RqView.ProcessID.Value;
    return myProcessID;
  }

  bool? myReset;
  public bool Reset => getReset();

  bool getReset() {
    if (!myReset.HasValue)
      myReset = RqView.Reset.Value;
    return myReset.Value;
  }

  public int FieldCount => (int)RqView.FieldNames.Count;

  /// <summary>
  /// The getter returns this cached array itself, so a caller that changes it changes what later
  /// callers see; FieldCount instead reads the view on every call.
  /// </summary>
  string[] myFieldNames;
  public string[] FieldNames => getFieldNames();

  string[] getFieldNames() {
    myFieldNames ??= RqView.FieldNames.GetStringArray();
    return myFieldNames;
  }
}



public class PythonDeltasSvcLinkBase
  : DORLABEX.Base.ProviderKit.TProviderLinkBase<PythonDeltasParamsView, TStringArray, TFlatNull> {

  public const string SvcLinkName = "PythonDeltasSvcLink";

  protected PythonDeltasSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }

}
