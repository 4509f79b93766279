using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.TimeAndSales;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using Xunit;

namespace BackEnd.Tests.Clients
{
    /// <summary>
    /// DORLABEX.Clients.Kit's time-and-sales request as the kit provider builds it from the T&amp;S parameters, read
    /// back by its response before any record is made: a request without symbols, and a Python
    /// client without the Python enablement, are refused.
    /// </summary>
    public class TimeAndSalesTests
    {
        static IResponse Ask(IEnumerable<KeyValuePair<string, string[]>> symbolsAndFields, string clientID)
        {
            var request = new TimeAndSalesRequest("LONG", symbolsAndFields, "2025-03-03 09:30", "2025-03-03 16:00", "100",
                "", "", "", "", 0, "", "AND", clientID);
            var kit = new KitFieldListTests.FieldsOnlyKit { Connected = true };
            return ((IRequest<IKitConnector>)request).GetResponse(kit);
        }

        [Fact]
        public void RequestsWithoutSymbolsOrPythonEntitlementAreRefused()
        {
            IResponse none = Ask(new KeyValuePair<string, string[]>[0], "excel");
            Assert.True(none.Status.IsError);
            Assert.Equal("Missing Symbol Name", none.Status.StatusText);

            IResponse python = Ask(new[] { new KeyValuePair<string, string[]>("CL 1!", new[] { "Last", "Size" }) }, "python");
            Assert.True(python.Status.IsError);
            Assert.Equal("<*Error*>Not Entitled for Python", python.Status.StatusText);
        }

        [Fact]
        public void ARowsTimeFormulaIsBalanced()
        {
            // A reply row read with the UTC spreadsheet-formula time option.
            var builder = new TTimeAndSalesReplyBuilder();
            Assert.True(builder.MergeCell("CL 1!", "Last", new DateTime(2021, 3, 2, 9, 5, 7), 1.5));
            var rq = new XLTimeAndSalesParams();
            rq.SymbolList.Append("CL 1!");
            var fields = new TStringArray();
            fields.Append("Last");
            rq.SymbolFieldsList.Append(fields);
            var view = rq.GetView();

            var row = builder.GetView().GetRowData(TTimeAndSalesReplyView.ETimeOption.PrependUtcXLFormula, 0, view.SymbolList, view.SymbolFieldsList);
            Assert.Equal(new object[] { "=SUM(DATE(2021,03,02),TIME(09,05,07))", 1.5 }, row);
            builder.Dispose();
            rq.Dispose();
        }

        [Fact]
        public void SnapshotMatrixKeepsTheRowOrderAskedFor()
        {
            // Two trades, oldest first in the reply: the matrix reverses them only when asked to.
            var builder = new TTimeAndSalesReplyBuilder();
            Assert.True(builder.MergeCell("CL 1!", "Last", new DateTime(2021, 3, 2, 9, 5, 7, DateTimeKind.Utc), 1.5));
            Assert.True(builder.MergeCell("CL 1!", "Last", new DateTime(2021, 3, 2, 9, 5, 8, DateTimeKind.Utc), 2.5));
            var rq = new XLTimeAndSalesParams();
            rq.SymbolList.Append("CL 1!");
            var fields = new TStringArray();
            fields.Append("Last");
            rq.SymbolFieldsList.Append(fields);
            var svc = new TimeAndSalesTableSvc(rq);
            svc.InnerNodeSvc.OnLinkUpdate(builder.GetHandle(true));

            Assert.Equal(1.5, svc.GetSnapshotMatrix(false)[0, 1]);
            Assert.Equal(2.5, svc.GetSnapshotMatrix(true)[0, 1]);
            svc.Dispose();
            builder.Dispose();
            rq.Dispose();
        }
    }
}
