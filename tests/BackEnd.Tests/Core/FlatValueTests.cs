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
    }
}
