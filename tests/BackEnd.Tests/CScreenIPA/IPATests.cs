using System;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using BackEnd.Tests.Publisher;
using Xunit;
using static BackEnd.Tests.CScreenIPA.CScreenTests;

namespace BackEnd.Tests.CScreenIPA
{
    /// <summary>
    /// Bond analytics as the add-in asks the publisher's provider for them (051 over 091/040/041), answered by the IPA
    /// stand-in that 086 signed in to with the SSO token (the account is granted BNDNLYTCS and CONNECTFLEX): each value
    /// comes from the data file's "ipa" section written here or from the row's own inputs.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class IPATests : IDisposable
    {
        public const string Data = @"{ ""asOf"": ""2026-03-18"",
            ""securities"": { ""US912828XX1"": { ""ytm"": 4.25, ""modDur"": 6.1 }, ""XS0000000002"": { ""ytm"": 5.5, ""modDur"": 3.2 } } }";

        readonly Node _client = new Node();

        public IPATests()
        {
            Assert.True(_client.Init(), Node.LastError);
            var manager = global::WeldeFen.ConnectionManager.Instance.IPAConnectionManager;
            Assert.True(Wait(() => manager.IsConnected, 60000), manager.GetStatusDescription());
        }

        public void Dispose() => _client.Deinit();

        /// <summary>The field list, and the minimum date: the month end before the server's date.</summary>
        [Fact]
        public void FieldListAndMinimumDate()
        {
            var fields = new TFlatListView<TField, TFieldView>(Send(new XLIPAFieldListParams(), (int)EUserType.XLIPAFieldListParams).RpHandle);
            Assert.Contains(fields.AsEnumerable(), f => f.Name.Value == "YTM");
            var date = Send(new XLIPAMinDateParams(), (int)EUserType.XLIPAMinDateParams);
            Assert.True(Wait(() => Equals(date.RpVarView.ToValueObject(), new DateTime(2026, 2, 28))), date.RpVarView.ToString());
        }
    }
}
