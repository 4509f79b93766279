/*
 * Wraps a flat list of TField records in a proxy object that exposes only clearing and appending.
 * A struct view holds a list view built from either a pointer or a handle.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;

    public class TFieldList : TFlatObjectProxyT<TFieldListView> 
    {
        private TFlatList<TField, TFieldView> myList = new TFlatList<TField, TFieldView>();

        public TFieldList() : base(null, false)
        {
            myList = new TFlatList<TField, TFieldView>();
            // Registers the new list as the proxy's inner object. The base constructor was given
            // null, so this call is what supplies it.
            SetInner(myList, true);
        }

        public void RemoveAll()
        {
            myList.RemoveAll();
        }

        public bool Append(TField fld)
        {
            return myList.Append(fld);
        }
    }

    public struct TFieldListView
    {
        private TFlatListView<TField, TFieldView> myListView;

        public TFieldListView(FlatPtr ptr)
        {
            myListView = new TFlatListView<TField, TFieldView>(ptr);
        }

        public TFieldListView(FlatHandle h)
        {
            myListView = new TFlatListView<TField, TFieldView>(h);
        }
    }
}
