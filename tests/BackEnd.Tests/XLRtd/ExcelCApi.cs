using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using RENNEZA;
using XL.Core;
using XL.Rtd;
using Xunit;

namespace BackEnd.Tests.XLRtd
{
    /// <summary>
    /// Excel's part for the worksheet functions (RENNEZA): while it lives it answers the Excel-DNA stand-in's
    /// C API calls (XlCall.Host). =RTD goes to the RTD server its prog id names, driven as Excel drives it
    /// (ServerStart once, ConnectData once per topic list, RefreshData after UpdateNotify); the caller and
    /// sheet calls go to the one sheet of XLRibbon's in-memory Excel.
    /// </summary>
    internal class ExcelCApi : IDisposable
    {
        /// <summary>The RTD servers by prog id, as CUReg registers them (CU.RegUtil's IXL target).</summary>
        private static readonly Dictionary<string, Func<IRtdServer>> Registered = new Dictionary<string, Func<IRtdServer>>
        {
            ["IXL"] = () => new RtdServer(),
        };

        public readonly XLRibbon.ExcelHost Sheet = new XLRibbon.ExcelHost();
        /// <summary>Per cell, the topics its last RTD call asked.</summary>
        public readonly Dictionary<string, string[]> Topics = new Dictionary<string, string[]>();
        private readonly RtdServerTests.ExcelHost myCallback = new RtdServerTests.ExcelHost();
        private readonly Dictionary<string, IRtdServer> myServers = new Dictionary<string, IRtdServer>();
        private readonly Dictionary<string, int> myTopicIDs = new Dictionary<string, int>();
        private readonly Dictionary<int, object> myValues = new Dictionary<int, object>();
        private readonly IntPtr mySheetId = new IntPtr(1);
        private CellAddress myCaller;

        public ExcelCApi() { XlCall.Host = call; }

        public void Dispose()
        {
            XlCall.Host = null;
            foreach (var server in myServers.Values)
                server.ServerTerminate();
        }

        /// <summary>
        /// Excel calculating <paramref name="cell"/>, which holds =name(args): the function registered under
        /// that name is called; arguments left out come as Excel-DNA passes them (ExcelMissing, "" or 0).
        /// </summary>
        public object Calc(string cell, string name, params object[] args)
        {
            myCaller = new CellAddress(cell);
            var fn = typeof(ExcelFunctions).GetMethods().Single(m => m.GetCustomAttribute<ExcelFunctionAttribute>() is ExcelFunctionAttribute f && (f.Name ?? m.Name) == name);
            var all = fn.GetParameters().Select((p, i) => i < args.Length ? args[i]
                : p.ParameterType == typeof(object) ? ExcelMissing.Value : p.ParameterType == typeof(string) ? "" : Activator.CreateInstance(p.ParameterType));
            return fn.Invoke(null, all.ToArray());
        }

        /// <summary>
        /// Excel on UpdateNotify: it takes the new values (RefreshData), until no notice comes for a while;
        /// the cells then calculate again.
        /// </summary>
        public void Refresh()
        {
            Assert.True(myCallback.Notified.WaitOne(10000), "UpdateNotify was not called");
            int rounds = 0;
            do
            {
                foreach (var server in myServers.Values)
                {
                    int count = 0;
                    var data = (object[,])server.RefreshData(ref count);
                    for (int i = 0; i < count; i++)
                        myValues[(int)data[0, i]] = data[1, i];
                }
            } while (++rounds < 10 && myCallback.Notified.WaitOne(1500)); // a server that notifies without end is read ten times
        }

        private object call(int xlFunction, object[] a)
        {
            switch (xlFunction)
            {
                case XlCall.xlfRtd: return rtd((string)a[0], a.Skip(2).Cast<string>().ToArray());
                case XlCall.xlfCaller: return reference(new CellAddressRange(myCaller, myCaller));
                case XlCall.xlSheetNm: return "[Book1]Sheet1";
                case XlCall.xlCoerce: return value((ExcelReference)a[0]);
                case XlCall.xlfGetCell + XlCall.xlIntl: return Sheet[address((ExcelReference)a[1])]; // type 6: the formula
                case XlCall.xlfTextref: return reference(new CellAddressRange(((string)a[0]).Split('!').Last()));
                default: throw new XlCallException("The example does not answer the C API function " + xlFunction);
            }
        }

        private object rtd(string progID, string[] topics)
        {
            Topics[myCaller.Address] = topics;
            var key = progID + "|" + string.Join("|", topics);
            if (!myTopicIDs.TryGetValue(key, out var id))
            {
                if (!myServers.TryGetValue(progID, out var server))
                {
                    myServers[progID] = server = Registered[progID]();
                    Assert.Equal(1, server.ServerStart(myCallback));
                }
                myTopicIDs[key] = id = myTopicIDs.Count + 1;
                Array topicArray = topics;
                bool getNewValues = false;
                myValues[id] = server.ConnectData(id, ref topicArray, ref getNewValues);
            }
            return myValues[id];
        }

        private ExcelReference reference(CellAddressRange r) =>
            new ExcelReference(r.From.RowIndex - 1, r.To.RowIndex - 1, r.From.ColumnIndex - 1, r.To.ColumnIndex - 1, mySheetId);

        private static string address(ExcelReference r, int row = 0, int col = 0) =>
            new CellAddress(r.RowFirst + row + 1, r.ColumnFirst + col + 1).Address;

        /// <summary>A cell's value, a block's values as an array; an empty cell is ExcelEmpty.</summary>
        private object value(ExcelReference r)
        {
            var v = new object[r.RowLast - r.RowFirst + 1, r.ColumnLast - r.ColumnFirst + 1];
            for (int i = 0; i < v.GetLength(0); i++)
                for (int j = 0; j < v.GetLength(1); j++)
                    v[i, j] = Sheet[address(r, i, j)] ?? ExcelEmpty.Value;
            return v.Length == 1 ? v[0, 0] : v;
        }
    }
}
