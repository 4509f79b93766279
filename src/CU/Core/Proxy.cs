/*
 * Adapts a sequence of one element type to another by converting each source element as it is
 * read, using a given converter or, by default, TConstructor's Construct.
 */
using System.Collections;
using System.Collections.Generic;


namespace CU.Core {
public class ProxyEnumerator<TDst, TSrc> : IEnumerator<TDst> {
    private IEnumerator<TSrc> mySrcEnumerator;
    private DConvert<TDst, TSrc> myConvert;


    public ProxyEnumerator(IEnumerator<TSrc> srcEnumerator, DConvert<TDst, TSrc> dConvert = null) {
        mySrcEnumerator = srcEnumerator;
        myConvert = dConvert ?? new DConvert<TDst, TSrc>(TConstructor<TDst, TSrc>.Construct);
    }

    public void Dispose() {
        if (mySrcEnumerator != null) {
            // The source is nulled after disposal, so a second Dispose does nothing.
            mySrcEnumerator.Dispose();
            mySrcEnumerator = null;
        }
    }

    /// <summary>
    /// Conversion runs on every read of Current, so reading it twice converts twice.
    /// </summary>
    public TDst Current { get { return myConvert(mySrcEnumerator.Current); } }
    object IEnumerator.Current { get { return Current; } }

    public bool MoveNext() { return mySrcEnumerator.MoveNext(); }
    public void Reset() { mySrcEnumerator.Reset(); }
}

public class ProxyEnumerable<TDst, TSrc> : IEnumerable<TDst> {
    private IEnumerable<TSrc> mySrcEnumerable;
    private DConvert<TDst, TSrc> myConvert;


    public ProxyEnumerable(IEnumerable<TSrc> srcEnumerable, DConvert<TDst, TSrc> dConvert = null) {
        mySrcEnumerable = srcEnumerable;
        myConvert = dConvert ?? new DConvert<TDst, TSrc>(TConstructor<TDst, TSrc>.Construct);
    }

    /// <summary>
    /// Each call starts a new source enumerator, sharing only the converter.
    /// </summary>
    public IEnumerator<TDst> GetEnumerator() { return new ProxyEnumerator<TDst, TSrc>(mySrcEnumerable.GetEnumerator(), myConvert); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

}
