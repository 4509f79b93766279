using CU.ShMem;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>Flat strings and records that requests and replies are made of.</summary>
    public class FlatValueTests
    {
        [Fact]
        public void RemoteStringEncodesLongTextOnceAndDecodesIt()
        {
            // ICEEncodeString / ICEDecodeString / ICEJoinRange: long text travels as a handle.
            var text = new string('x', 300) + ";CL 1!";
            int count = TRemoteString.Count;
            var encoded = TRemoteString.Encode(text);
            Assert.NotEqual(text, encoded);
            Assert.True(TRemoteString.IsEncoded(encoded));
            Assert.Equal(text, TRemoteString.Decode(encoded));
            Assert.Equal(encoded, TRemoteString.Encode(text));
            Assert.Equal(encoded, TRemoteString.Encode(encoded));
            Assert.Equal(count + 1, TRemoteString.Count);

            Assert.Equal("CL 1!,NG 1!", TRemoteString.Encode("CL 1!,NG 1!"));
            Assert.Equal("CL 1!,NG 1!", TRemoteString.Decode("CL 1!,NG 1!"));
        }

        [Fact]
        public void VarRecordKeepsEachNameWithItsValue()
        {
            // Reply rows (quote records, recognition rows) are var records read by field name.
            var rec = new TVarRecord();
            Assert.True(rec.Set("Last", FlatHandle.AllocScalar(1.5)));
            Assert.True(rec.Set("Bid", FlatHandle.AllocScalar(1.25)));
            Assert.True(rec.Set("Ask", FlatHandle.AllocString("n/a")));
            Assert.True(rec.Set("Bid", FlatHandle.AllocScalar(1.375)));
            Assert.Equal(3u, rec.Count);

            var view = new TVarRecordView(rec.GetHandle(false));
            Assert.Equal(1.5, view.GetValue("Last").GetDouble());
            Assert.Equal(1.375, view.GetValue("Bid").GetDouble());
            Assert.Equal("n/a", view.GetValue("Ask").GetString());
            Assert.True(view.GetValue("Volume").IsNull);

            Assert.True(rec.Remove("Ask"));
            view = new TVarRecordView(rec.GetHandle(false));
            Assert.Equal(2u, view.Count);
            Assert.Equal(1.375, view.GetValue("Bid").GetDouble());
            Assert.Equal(1.5, view.GetValue("Last").GetDouble());
            rec.Dispose();
        }

        [Fact]
        public void MergedRecordHoldsItsOwnReferenceToEachValue()
        {
            // A reply record merged from another one: both records own the shared value.
            var src = new TVarValueRecord();
            src.Set("Last", "CL 1!");
            var dst = new TVarValueRecord();
            Assert.True(dst.Merge(src));
            var value = new FlatPtr(((TVarValueRecordView)dst).GetValueHandle("Last"));
            Assert.Equal("CL 1!", value.GetString());
            Assert.Equal(2, value.RefCount);
            dst.Dispose();
            src.Dispose();
        }

        [Fact]
        public void IntIntMultiMapCountsAKeysNegativeValues()
        {
            // The join map's key counts and ranges: a key holding a negative value with a positive one.
            var map = new TIntIntMultiMap();
            Assert.True(map.Add(5, 1));
            Assert.True(map.Add(5, -1));
            Assert.True(map.Add(7, 0));
            Assert.Equal(0, map.GetKeyBeginIndex(5));
            Assert.Equal(2, map.GetKeyEndIndex(5));
            Assert.Equal(2, map.GetKeyCount(5));
            Assert.Equal(1, map.GetKeyCount(7));
            map.Dispose();
        }

        [Fact]
        public void NegativeIntKeepsItsSignInLongAndDoubleItems()
        {
            // A column's value as TDataColumn stores it: an int put into a long or a double column.
            Assert.Equal(-1L, TFlatConverter<int>.ToArrayItem<long>(-1));
            Assert.Equal(-7.0, TFlatConverter<int>.ToArrayItem<double>(-7));
            Assert.Equal(-2L, TFlatConverter<short>.ToArrayItem<long>((short)-2));
        }

        [Fact]
        public void ShortColumnTakesAMergedShortValue()
        {
            // TryMerge as the time-and-sales reply builder merges a bar's value into its column.
            var col = new TDataColumn<System.DateTime, System.DateTime, System.DateTime, short, short, short>("Size");
            Assert.True(col.TryMerge(new System.DateTime(2024, 1, 2, 10, 0, 0), (object)(short)3));
            Assert.Equal(1u, col.Count);
            col.Dispose();
        }

        [Fact]
        public unsafe void ArrayReaderGivesTheItemType()
        {
            var arr = FlatArray.Alloc(new[] { 4, 7 });
            Assert.Equal(FlatType.Int, new FlatArrayReader(arr).ItemType);
            FlatArray.Release(arr);
        }

        [Fact]
        public void ValueInfoRegistryHoldsEveryValueType()
        {
            // Each scalar, string and blob info registered in the static setup is found by its type.
            Assert.NotNull(FlatValueInfo.Find<int>());
            Assert.NotNull(FlatValueInfo.Find<long>());
            Assert.NotNull(FlatValueInfo.Find<string>());
            Assert.NotNull(FlatValueInfo.Find(FlatType.Blob));
        }

        [Fact]
        public void IntersectionKeyMergeKeepsOnlyKeysOfEveryTable()
        {
            var set = new TDataTableSet<int, int, int>();
            Assert.True(set.GetOrCreateTable("A").Keys.SetX(new[] { 1, 2, 3 }));
            Assert.True(set.GetOrCreateTable("B").Keys.SetX(new[] { 2, 3, 4 }));
            set.ReindexMasterKey(EKeyMerge.Intersection);
            Assert.Equal(new[] { 2, 3 }, new[] { set.Keys.GetAt(0), set.Keys.GetAt(1) });
            Assert.Equal(2u, set.Keys.Count);
            set.Dispose();
        }

        [Fact]
        public void InProcArrayGivesItsItemsThroughTheVarArrayInterface()
        {
            // A typed in-process array read as a var array, e.g. a reply's array value by item type.
            DORLABEX.Core.IDLVarArray array = new DORLABEX.Core.InProc.InProcFactory().ConstructArray(new[] { 4, 7 }).Value;
            Assert.True(array.TryGetTypedValueAt(1, out int item));
            Assert.Equal(7, item);
            Assert.False(array.TryGetTypedValueAt(2, out item));
        }
    }
}
