/*
 * Holds connection settings as named entries, written through set-only properties on
 * TConnectionParams and read through matching getters on TConnectionParamsView. Each accessor
 * passes its own property name via CallerMemberName, so the property name is the entry key and
 * must be spelled the same on both sides. The view holds only a handle and resolves values through
 * the layout of one shared static record.
 */
using System.Text;
using System.Runtime.CompilerServices;
using CU;
using CU.ShMem;

namespace DORLABEX.Base {
  public class TConnectionParams : TFlatRecordT<TConnectionParamsView> {
    public TConnectionParams()
      : base((int)EUserType.ConnectionParams) {
      Params = new TVarRecord();
    }

    public override TConnectionParamsView ConstructView(FlatHandle flatHandle) {
      return new TConnectionParamsView(flatHandle);
    }

    public override TConnectionParamsView GetView() {
      return new TConnectionParamsView(GetHandle());
    }

    /// <summary>
    /// Stores the handle in Params under the caller's name, so the ProxySettings setter writes the
    /// entry keyed "ProxySettings".
    /// </summary>
    public void Set(FlatHandle value, [CallerMemberName] string name = null) {
      Params.Set(name, value);
    }

    void Set<T>(T value, [CallerMemberName] string name = null)
      where T : IFlatObject {
      Add(value, name);
    }

    T Get<T>([CallerMemberName] string name = null)
      where T : IFlatObject {
      return (T)GetChild(name);
    }

    /// <summary>
    /// Backed by a child named "Params" through CallerMemberName; the constructor creates it first
    /// because the FlatHandle setter and the view both read through it.
    /// </summary>
    public TVarRecord Params {
      get { return Get<TVarRecord>(); }
      private set { Set(value); }
    }

    public static implicit operator TVarRecord(TConnectionParams @params) {
      return @params.Params;
    }

    public string Url { set { Set(value); } }

    public string User { set { Set(value); } }

    public string Password { set { Set(value); } }

    public bool UseToken { set { Set(value); } }

    public string DeviceID { set { Set(value); } }

    public string SSOToken { set { Set(value); } }

    public string OtpCode { set { Set(value); } }

    public FlatHandle ProxySettings { set { Set(value); } }

    public long ConnectionType { set { Set(value); } }

    public long Port { set { Set(value); } }
  }

  public struct TConnectionParamsView {
    FlatHandle myHandle;
    static TConnectionParams ourRecord = new TConnectionParams();

    public TConnectionParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    /// <summary>
    /// Reads this handle's record item using the layout of the static ourRecord, so every view
    /// shares one template instance.
    /// </summary>
    TVarRecordView Params { get { return ourRecord.Params.GetRecordItemView(myHandle); } }

    /// <summary>
    /// Looks up the entry whose key is the calling property's name; for example, Port reads the
    /// value stored by the setter named Port.
    /// </summary>
    TVarView Get([CallerMemberName] string property = null) {
      return Params.GetValue(property);
    }

    public static implicit operator TVarRecordView(TConnectionParamsView @params) {
      return @params.Params;
    }


    public string Url { get { return Get().GetString(); } }
    public string User { get { return Get().GetString(); } }
    public string Password { get { return Get().GetString(); } }
    public bool UseToken { get { return Get().GetBool(); } }
    public string DeviceID { get { return Get().GetString(); } }
    public string SSOToken { get { return Get().GetString(); } }
    public string OtpCode { get { return Get().GetString(); } }
    public TVarView ProxySettings { get { return Get(); } }
    public long ConnectionType { get { return Get().GetLong(); } }
    public long Port { get { return Get().GetLong(); } }
  }
}
