/*
 * Defines a flat record holding a symbol string and a snapshot flag, plus a struct view that reads
 * the same two fields from a FlatHandle. The view does not compute offsets itself; it goes through
 * a static prototype record whose field objects locate each item in whatever handle the view
 * wraps. Both types compare on flag and symbol but hash on the symbol alone, so equal values
 * always give equal hashes.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base.TimeSeries
{
    public class TTickSymbolFieldsParams : TFlatRecordT<TTickSymbolFieldsParamsView>,
        IEquatable<TTickSymbolFieldsParams>
    {
        public TString Symbol;
        public TScalar<bool> IsSnapshot;
        public TTickSymbolFieldsParams() : base(0)
        {
            AutoInit();
        }

        public override TTickSymbolFieldsParamsView ConstructView(FlatHandle flatHandle)
        {
            return new TTickSymbolFieldsParamsView(flatHandle);
        }

        /// <summary>
        /// Wraps this record's own handle, whereas ConstructView wraps a handle supplied by the
        /// caller.
        /// </summary>
        public override TTickSymbolFieldsParamsView GetView()
        {
            return new TTickSymbolFieldsParamsView(GetHandle());
        }

        public bool Equals(TTickSymbolFieldsParams other)
        {
            return (IsSnapshot.Value == other.IsSnapshot.Value) &&
                   (Symbol.Equals(other.Symbol));

        }
        /// <summary>
        /// Only Symbol feeds the hash, so records that differ only in IsSnapshot share a hash but
        /// are still told apart by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Symbol.GetHashCode();
        }
    }

    public struct TTickSymbolFieldsParamsView:IEquatable<TTickSymbolFieldsParamsView>
    {
        private FlatHandle myHandle;
        public TTickSymbolFieldsParamsView(FlatHandle h)
        {
            myHandle = h;
        }

        public TStringView              Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);
        public TScalarView<bool>        IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        /// <summary>
        /// One prototype shared by every view; only its field objects are used, to find Symbol and
        /// IsSnapshot inside the handle each view wraps.
        /// </summary>
        private static TTickSymbolFieldsParams ourRecord = new TTickSymbolFieldsParams();

        public bool Equals(TTickSymbolFieldsParamsView other)
        {
            return  (IsSnapshot.Value == other.IsSnapshot.Value) &&
                    (Symbol.Equals(other.Symbol));

        }
        public override int GetHashCode()
        {
            return Symbol.GetHashCode();
        }

    }
}
