using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.Kit;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using EvbeRix;
using Xunit;

namespace BackEnd.Tests.Clients
{
    /// <summary>
    /// DORLABEX.Clients.Kit's time series field list, which the kit provider answers the field pickers with: flex
    /// parents leave the list, flex infos give captions, parents and exchange suffixes.
    /// </summary>
    public class KitFieldListTests
    {
        /// <summary>A kit connection that holds the given fields and no kit (test double).</summary>
        internal sealed class FieldsOnlyKit : IKitConnector
        {
            public TimeSeriesField[] Fields;
            public ELJFieldInfo[] Flex;
            public bool Connected;
            public event DORLABEX.ConnectionManager.Factory.Common.StatusChanged OnStatusChanged { add { } remove { } }
            public event DORLABEX.ConnectionManager.Factory.Common.StatusChanged OnConnected { add { } remove { } }
            public bool IsConnected => Connected;
            public void Connect() { }
            public void Disconnect() { }
            public void WakeUp() { }
            public void Sleep() { }
            public string GetStatus() => Connected ? "Connected" : "Disconnected";
            public void Step(int tickCount) { }
            public void Dispose() { }
            public IEnumerable<RecordField> GetAllFields() => throw new NotSupportedException();
            public IEnumerable<TimeSeriesField> GetTimeSeriesFields(bool isIntraday) => Fields;
            public IEnumerable<ELJFieldInfo> GetFlexFieldsInfo() => Flex;
            public IEnumerable<TimeSeriesField> GetFlexFields() => throw new NotSupportedException();
            public IFuturesChain GetFuturesChainFor(string root, bool liveOnly) => throw new NotSupportedException();
            public IOptionChain GetOptionChainFor(string root, byte type) => throw new NotSupportedException();
            public DalleZo.Avalanche.RecordSuite.Record GetRecordFor(SymbolName symbol, bool isSnapshot) => throw new NotSupportedException();
            public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties tsProps) => throw new NotSupportedException();
            public ELJKit GetKit() => null;
        }

        static ELJFieldInfo Flex(string name, string parent, string suffixes) => new ELJFieldInfo
        {
            Identifier = "ID_" + name, RtdFieldType = "double", Name = name, Caption = "Option volume",
            Description = "Options traded", ParentName = parent, FieldType = "double", ExcSuffixes = suffixes,
        };

        static List<TFieldView> Ask(IKitConnector kit, TimeSeriesFieldListRequest request)
        {
            IResponse response = ((IRequest<IKitConnector>)request).GetResponse(kit);
            Assert.True(response.Status.IsOK);
            var list = new TFlatListView<TField, TFieldView>(response.Value.GetHandle(false));
            return Enumerable.Range(0, (int)list.Count).Select(i => list.GetViewAt((uint)i)).ToList();
        }

        [Fact]
        public void FieldListDropsFlexParentsAndTakesFlexInfo()
        {
            var kit = new FieldsOnlyKit
            {
                Fields = new[]
                {
                    new TimeSeriesField("Volume", typeof(int), "Volume"),
                    new TimeSeriesField("OptVol", typeof(double), "Opt Vol"),
                    new TimeSeriesField("Close", typeof(double), "Close", true),
                },
                Flex = new[] { Flex("OptVol", "Volume", "CBOE"), Flex("optvol", "VOLUME", "cboe"), Flex("OptVol", "Volume", "ISE") },
            };

            var fields = Ask(kit, new TimeSeriesFieldListRequest(false));
            Assert.Equal(new[] { "CLOSE", "OPTVOL" }, fields.Select(f => f.Name.Value));
            Assert.Equal("Close", fields[0].Caption.Value);
            Assert.Equal("", fields[0].FieldParent.Value);
            Assert.True(fields[0].IsForexConvertible.Value);
            Assert.Equal("Option volume", fields[1].Caption.Value);
            Assert.Equal("OPTION VOLUME", fields[1].AbbreviatedCaption.Value);
            Assert.Equal("Volume", fields[1].FieldParent.Value);
            Assert.Equal(new[] { "CBOE", "ISE" }, fields[1].Sufix.GetStringList());

            Assert.Equal(new[] { "OPTVOL" }, Ask(kit, new TimeSeriesFieldListRequest(false, "op")).Select(f => f.Name.Value));
            Assert.Equal(new[] { "CLOSE" }, Ask(kit, new TimeSeriesFieldListRequest(false, null, 1)).Select(f => f.Name.Value));
        }

        [Fact]
        public void FieldListWithoutFlexInfoStillListsTheFields()
        {
            var kit = new FieldsOnlyKit { Fields = new[] { new TimeSeriesField("Close", typeof(double), "Close") } };
            Assert.Equal(new[] { "CLOSE" }, Ask(kit, new TimeSeriesFieldListRequest(false)).Select(f => f.Name.Value));
        }
    }
}
