using System.Collections.Generic;

namespace CU.ShMem
{
  /// <summary>
  /// Enumerator for the list type TVarView.
  /// Read-Only access.
  /// </summary>
  public class TVarEnumerator : IEnumerator<TVarView>, IEnumerable<TVarView>
  {
    /// <summary>
    /// The enumerator is also an enumerable; each GetEnumerator call returns a new enumerator
    /// over the same view with its own position.
    /// </summary>
    TVarView myView;
    int myPosition;

    public TVarEnumerator(TVarView view)
    {
      myView = view;
      // Starts before the first item; Current is only valid after MoveNext returns true.
      myPosition = -1;
    }

    public TVarEnumerator(FlatHandle h) : this(TVarView.FromHandle(h)) { }
    public TVarEnumerator(FlatPtr ptr) : this(TVarView.FromPtr(ptr)) { }

    public void Dispose()
    {
      // Dropping the view makes later MoveNext calls compare against the null view's count.
      myView = TVarView.Null;
      myPosition = -1;
    }

    public bool MoveNext()
    {
      return ++myPosition < myView.ListCount;
    }

    public void Reset()
    {
      myPosition = -1;
    }

    public TVarView Current => myView.GetListItemAt((uint)myPosition);
    object System.Collections.IEnumerator.Current => Current;
    public IEnumerator<TVarView> GetEnumerator() => new TVarEnumerator(myView);
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
