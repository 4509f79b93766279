using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Providers.StudyProvider.Services;
using Xunit;
using FormulaEngine = DORTANEX.FormulaValue.ExpressionEngine;

namespace BackEnd.Tests.Avalanche
{
    /// <summary>
    /// The study provider's live formula services, shared through its cache by every cell that asks for the
    /// same key and formulas.
    /// </summary>
    public class LiveFormulaServiceTests
    {
        [Fact]
        public void SymbolFieldProxyLeavesNoPlainServiceUnderItsKey()
        {
            var request = new XLFormulaValueParams();
            request.Key.Set("Sheet1|" + Guid.NewGuid().ToString("N"));
            request.Formulas.AppendRange("2*3");
            var view = request.GetView();
            var link = new NodeSvcLink(null, request.GetHandle(), 1);

            var proxy = new LiveFormulaValueAndSymbolFieldSvc.Proxy(link, view, new FormulaEngine(), null);

            // No plain service is left under the key for the symbol-field request.
            var cached = Cache.Instance.TryGetFormulaValueSvc(Cache.CreateCacheKey(view.Key.Value, view.Formulas.GetStringArray()), out var svc);
            Assert.False(cached && !(svc is LiveFormulaValueAndSymbolFieldSvc));
            proxy.Dispose();
        }
    }
}
