/*
 * Wraps a flat handle or pointer in a var array view and builds a new typed view over one child
 * slot on every property read, so nothing else is cached.
 */
using CU.Core;
using System.Text;

namespace CU.ShMem
{
  /// <summary>
  /// Read-only view matching TDataIndex: slot 0 name, slot 1 key type, slot 2 sorted keys.
  /// </summary>
  public struct TDataIndexView<TKey,TKeyView,TXKey>
    where TKey : unmanaged
    where TKeyView : unmanaged
  {
    public TDataIndexView(FlatHandle h)
    {
      myResult = new TVarArrayView(h);
    }
    public TDataIndexView(FlatPtr ptr)
    {
      myResult = new TVarArrayView(ptr);
    }

    public TStringView NameView
      => new TStringView(
           myResult.GetHandleAt(0));

    /// <summary>
    /// Builds the name view again and converts it to a .NET string on each call.
    /// </summary>
    public string Name
      => NameView.GetString();

    public TScalarView<FlatType> KeyType
      => new TScalarView<FlatType>(
           myResult.GetHandleAt(1));

    public TSortedArrayView<TKey,TKeyView,TXKey> Keys
      => new TSortedArrayView<TKey,TKeyView,TXKey>(myResult.GetHandleAt(2));

    /// <summary>
    /// The only state; both constructors set it, and every property reads its slots by position.
    /// </summary>
    private TVarArrayView myResult;
  }
}
