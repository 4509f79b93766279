using System.Collections.Generic;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using Xunit;

namespace BackEnd.Tests.Clients
{
    /// <summary>
    /// 017's time-and-sales request as the kit provider builds it from the T&amp;S parameters, read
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
    }
}
