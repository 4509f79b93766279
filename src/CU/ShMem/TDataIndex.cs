/*
 * Builds an owned flat object with three children in fixed order: the index name, the key's flat
 * type taken from FlatTypeInfo<TKey>, and a sorted key array. The proxy base exposes that parent
 * as its inner object. Each lookup, replace and remove call forwards to the sorted array in a
 * variant-view (V), an X-key and a generic (T) form, and the GE and LE variants forward to the
 * array's bounded searches. Only RemoveAt and RemoveRange add their own bounds checks before
 * forwarding.
 */
using System.Text;

namespace CU.ShMem
{
  public class TDataIndex<TKey,TKeyView,TXKey> : TFlatObjectProxyT<TDataIndexView<TKey,TKeyView,TXKey>>
     , IDataIndexT<TKey,TKeyView,TXKey>
    where TKey : unmanaged
    where TKeyView : unmanaged
  {
    /// <summary>
    /// The base starts without an inner object; the parent is installed by SetInner at the end,
    /// after its children exist.
    /// </summary>
    public TDataIndex(string name) 
      : base(null, false)
    {
      myName = new TString(name);
      // The key type is recorded from TKey at construction, so it describes the generic argument
      // and not any stored data.
      var flatType = FlatTypeInfo<TKey>.FlatType;
      myKeyType = new TScalar<FlatType>(flatType);
      myKeys = new TSortedArray<TKey,TKeyView,TXKey>();
      
      // The order name, key type, keys in this list fixes each child's slot in the parent.
      myResult = new TFlatParent(0, true);
      myResult.AppendList( new IFlatObject[]
        {
            myName,
            myKeyType,
            myKeys,
        });

      // ownsInner is true, so disposing the proxy disposes this parent.
      SetInner(myResult, true);
    }

    public string Name
      => myName.GetString();

    public TStringView NameView
      => myName.GetView();

    public TScalarView<FlatType> KeyType
      => myKeyType.GetView();

    public uint Count
      => myKeys.Count;

    public TXKey GetKeyAt(uint index)
      => myKeys.GetXAt(index);

    public TVarValueView GetKeyAtV(uint index)
      => myKeys.GetVAt(index);
    
    public TTKey GetKeyAtT<TTKey>(uint index)
      => myKeys.GetTAt<TTKey>(index);

    public TKeyView GetKeyViewAt(uint index)
      => myKeys.GetViewAt(index);

    public TVarView GetKeyVarViewAt(uint index)
      => myKeys.GetVarViewAt(index);

    public bool ContainsV(TVarValueView key)
      => myKeys.ContainsV(key);

    public bool Contains(TXKey key)
      => myKeys.ContainsX(key);

    public bool ContainsT<TTKey>(TTKey key)
      => myKeys.ContainsT<TTKey>(key);

    public int IndexOfV(TVarValueView key)
      => myKeys.IndexOfV(key);

    public int IndexOf(TXKey key)
      => myKeys.IndexOfX(key);

    public int IndexOfT<TTKey>(TTKey key)
      => myKeys.IndexOfT<TTKey>(key);

    public int IndexOfGEV(TVarValueView key)
      => myKeys.IndexOfGEV(key);

    public int IndexOfGE(TXKey key)
      => myKeys.IndexOfGEX(key);

    public int IndexOfGET<TTKey>(TTKey key)
      => myKeys.IndexOfGET<TTKey>(key);

    public int IndexOfLEV(TVarValueView key)
      => myKeys.IndexOfLEV(key);

    public int IndexOfLE(TXKey key)
      => myKeys.IndexOfLEX(key);

    public int IndexOfLET<TTKey>(TTKey key)
      => myKeys.IndexOfLET<TTKey>(key);
   
    public int ReplaceV(TVarValueView key)
      => myKeys.ReplaceV(key);

    public int Replace(TXKey key)
      => myKeys.ReplaceX(key);

    public int ReplaceT<TTKey>(TTKey key)
      => myKeys.ReplaceT<TTKey>(key);
    
    public bool RemoveV(TVarValueView key)
      => myKeys.RemoveV(key);
    
    public bool Remove(TXKey key)
      => myKeys.RemoveX(key);
    
    public bool RemoveT<TTKey>(TTKey key)
      => myKeys.RemoveT<TTKey>(key);

    public bool RemoveAt(uint index)
    {
      // An index at or past Count returns false without reaching the array.
      if(index >= Count)
      {
        return false;
      }
      else
      {
        return myKeys.RemoveAt(index);
      }
    }
    public bool RemoveRange(uint index, uint count)
    {
      // Example: with Count 5, index 3 and count 2 give 5, which is not greater than 5, so slots 3
      // and 4 are removed; count 3 gives 6 and returns false.
      if(index + count > Count)
      {
        return false;
      }
      else
      { 
        return myKeys.RemoveRange(index,count);
      }
    }
    /// <summary>
    /// RemoveRange(0, Count) always passes the range check, and its result is discarded.
    /// </summary>
    public void RemoveAll()
      => RemoveRange(0,Count);

    private TString myName;

    private TScalar<FlatType>
      myKeyType;

    private TSortedArray<TKey,TKeyView,TXKey>
      myKeys;

    private TFlatParent myResult;
  }
}
