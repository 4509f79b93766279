using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using XL.Common;
using XL.Ribbon;
using Xunit;

namespace BackEnd.Tests.XLRibbon
{
    public class RibbonTests
    {
        private class RibbonUI : IRibbonUI
        {
            public void InvalidateControl(string controlID) { }
        }

        private static RibbonControl find(Ribbon ribbon, string name)
        {
            var all = ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items);
            return all.Concat(all.OfType<RibbonSplitButton>().SelectMany(b => b.Items)).First(c => c.Name == name);
        }

        [Fact]
        public void StartsInExcelWithFeatureCommandsBehindEntitlements()
        {
            var excel = new ExcelHost();
            var addIn = new ThisAddIn();
            addIn.Startup(excel.Application);
            Assert.Same(excel.Application, XLLink.Application);

            var ribbon = new Ribbon();
            ribbon.OnLoad(new RibbonUI());

            // No entitlements have been reported (no publisher answers here): every feature command is
            // off, so the host's clicks on Reload Formulas and on the quote boards' Stop reach nothing.
            foreach (var name in new[] { "btnQuoteTable", "btnCurves", "btnQuoteBoard", "btnRefresh", "btnIceChat" })
                Assert.False(find(ribbon, name).Enabled, name);
            Assert.False(((RibbonControl)find(ribbon, "btnDebug").Parent).Visible);
            var callsBefore = excel.Calls.Count;
            ((RibbonButton)find(ribbon, "miReloadFormulas")).PerformClick();
            ((RibbonButton)find(ribbon, "miQuoteBoardStopContinue")).PerformClick();
            Assert.Equal(callsBefore, excel.Calls.Count);
            Assert.Equal("Stop", find(ribbon, "miQuoteBoardStopContinue").Label);

            ribbon.OnClose();
            addIn.Shutdown();
            Assert.Null(XLLink.Application);
        }
    }
}
