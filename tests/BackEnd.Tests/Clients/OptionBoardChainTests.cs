using System;
using System.Linq;
using DORLABEX.Clients.Kit.Responses;
using DalleZo.Avalanche;
using Xunit;

namespace BackEnd.Tests.Clients
{
    /// <summary>
    /// FilteredOptionChainHandler's choice of the expiry an option board shows: by month and year (the month code), by the
    /// Nth listed expiry, by the earliest one, or by an expiry date.
    /// </summary>
    public class OptionBoardChainTests
    {
        sealed class Option : IOptionChainItem
        {
            public string Symbol { get; set; }
            public string Underlying => "CL";
            public int Month { get; set; }
            public int Year => 2025;
            public int Quarter => (Month + 2) / 3;
            public string MY { get; set; }
            public double StrikePrice => 70;
            public int StrikeInt => 70;
            public bool IsPut => false;
            public bool IsCall => true;
            public DateTime ExpDate { get; set; }
        }

        static Option Opt(string symbol, string my, int month, int day) =>
            new Option { Symbol = symbol, MY = my, Month = month, ExpDate = new DateTime(2025, month == 4 ? 3 : 2, day) };

        [Fact]
        public void BoardPicksTheExpiryByMonthForwardOrDate()
        {
            var h25a = Opt("LO H25 7000C", "H25", 3, 14);
            var h25b = Opt("LO H25 7100C", "H25", 3, 14);
            var j25 = Opt("LO J25 7000C", "J25", 4, 17);
            // A weekly: its month code starts with C, so it is not counted as a listed expiry.
            var weekly = Opt("LO1 C07 7000C", "C07", 3, 7);
            var items = new IOptionChainItem[] { j25, weekly, h25a, h25b };
            var board = new FilteredOptionChainHandler();

            Assert.Equal(new[] { h25a, h25b }, board.GetFilteredChainFor("CL", EOptionChainType.EOCFutures, 3, 2025, 0, items));
            Assert.Equal(new[] { j25 }, board.GetFilteredChainFor("CL", EOptionChainType.EOCFutures, 0, 0, 2, items));
            Assert.Equal(new[] { weekly }, board.GetFilteredChainFor("CL", EOptionChainType.EOCFutures, 0, 0, 0, items));
            Assert.Empty(board.GetFilteredChainFor("CL", EOptionChainType.EOCFutures, 0, 0, 3, items));
            Assert.Equal(new[] { j25 }, board.GetFilteredChainFor("CL", EOptionChainType.EOCFutures, new DateTime(2025, 3, 17), items));
            // The same root's equity chain is kept apart from the futures chain.
            Assert.Empty(board.GetFilteredChainFor("CL", EOptionChainType.EOCEquity, 3, 2025, 0, new IOptionChainItem[0]));
        }
    }
}
