/*
 * Defines an enum of eight values and a sealed flat record TX with string, bool, int, double, blob
 * and enum fields, plus a struct view that reads them from a handle. TX can also be embedded in
 * another record: GetRecordItemView resolves its own handle under a root record's handle, which TZ
 * uses for its M3 member.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;

    /// <summary>
    /// None is 0, and X1 through X7 follow as 1 to 7.
    /// </summary>
    public enum TXEnum : int
	{
		None,
		X1,
		X2,
		X3,
		X4,
		X5,
		X6,
		X7
	}

    public sealed class TX : TFlatRecordT<TXView> 
    {
        public TString		D0;
        public TScalar<bool>		D1;
        public TScalar<int>		D2;
        public TScalar<double>		D3;
        public TBlob		D4;
        public TEnum<TXEnum> D5;

        /// <summary>
        /// Type code 0, the same code that TY and TZ pass.
        /// </summary>
        public TX() : base ((ushort) 0)
        {
            AutoInit();
        }

        public override TXView ConstructView(FlatHandle flatHandle)
        {
            return new TXView(flatHandle);
        }

        public override TXView GetView()
        {
            return new TXView(GetHandle());
        }

        /// <summary>
        /// Resolves where this record sits inside the record at rootHandle and wraps that position,
        /// so a parent view can reach a nested TX.
        /// </summary>
        public TXView GetRecordItemView(FlatHandle rootHandle)
        {
            return new TXView(ResolveHandle(rootHandle));
        }
    }

	public struct TXView
    {
        private FlatHandle		myHandle;
        private static readonly TX	Record = new TX();

        public TXView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView D0
        {
            get { return Record.D0.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> D1
        {
            get { return Record.D1.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> D2
        {
            get { return Record.D2.GetRecordItemView(myHandle); }
        }

        public TScalarView<double> D3
        {
            get { return Record.D3.GetRecordItemView(myHandle); }
        }

        public TBlobView D4
        {
            get { return Record.D4.GetRecordItemView(myHandle); }
        }

        public TEnumView<TXEnum> D5
        {
            get { return Record.D5.GetRecordItemView(myHandle); }
        }
        
        static TXView Construct(FlatHandle flatHandle)
        {
            return new TXView(flatHandle);
        }
    }
}
