/*
 * Defines a flat record with type code 23 that describes an exchange node by name, code lists,
 * node type, path and a child flag, and a struct view that reads the same fields from a handle.
 * The view holds no data of its own: each property asks a static template record's field for the
 * item at the view's handle.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;

    public class TExchange : TFlatRecordT<TExchangeView> 
    {
        public TScalar<int>				ResCount;
        public TString					Name;
        public TStringArray			    Codes;
        public TStringArray			    EntitledCodes;
        public TString					NodeType;
        public TString					Path;
        public TScalar<bool>			HasChildren;

        public TExchange() : base ((ushort) 23)
        {
            AutoInit();
        }

        /// <summary>
        /// Wraps a handle supplied by the flat framework in this record's view type.
        /// </summary>
        public override TExchangeView ConstructView(FlatHandle flatHandle)
        {
            return new TExchangeView(flatHandle);
        }

        public override TExchangeView GetView()
        {
            return new TExchangeView(GetHandle());
        }
    }

    public struct TExchangeView
    {
        private FlatHandle			myHandle;
        /// <summary>
        /// Shared by every view and used only to locate fields, while the data itself comes from
        /// myHandle.
        /// </summary>
        private static TExchange	ourRecord = new TExchange();

        public TExchangeView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TScalarView<int> ResCount
        {
            get { return ourRecord.ResCount.GetRecordItemView(myHandle); }
        }

        public TStringView Name
        {
            get { return ourRecord.Name.GetRecordItemView(myHandle); }
        }

        public TStringArrayView Codes
        {
            get { return ourRecord.Codes.GetRecordItemView(myHandle); }
        }

        public TStringArrayView EntitledCodes
        {
            get { return ourRecord.EntitledCodes.GetRecordItemView(myHandle); }
        }

        public TStringView NodeType
        {
            get { return ourRecord.NodeType.GetRecordItemView(myHandle); }
        }

        public TStringView Path
        {
            get { return ourRecord.Path.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> HasChildren
        {
            get { return ourRecord.HasChildren.GetRecordItemView(myHandle); }
        }
    }
}
