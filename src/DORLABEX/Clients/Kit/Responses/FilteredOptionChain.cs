/*
 * Selects the option chain items for one expiry and records that expiry's date and a combined
 * month/year number. The first constructor uses the month and year when given, otherwise an
 * explicit date, otherwise a 1-based position among sorted forward expiries or, for position 0,
 * the earliest expiry. The second constructor keeps the items that match a quarter code and a
 * year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Common.Responses;

namespace DORLABEX.Clients.Kit.Responses
{
    internal class FilteredOptionChain
    {

        public FilteredOptionChain(string root, int month, int year, int forward, DateTime expDate, IOptionChainItem[] items)
        {
            HashSet<string> expiries = new HashSet<string>();
            HashSet<string> forwardExpiries = new HashSet<string>();
            // A null item array is treated as empty. Each expiry key starts with the date as
            // yyMMdd, so sorting the keys as strings puts them in date order.
            foreach (IOptionChainItem chainItem in items ?? new IOptionChainItem[0])
            {
                expiries.Add(chainItem.ExpDate.ToString("yyMMdd") + "," + chainItem.MY + "," + chainItem.Underlying);
                // Only items whose MY code has three characters and does not begin with 'C' count
                // as forward expiries.
                if (chainItem.MY.Length == 3 && chainItem.MY[0] != 'C')
                {
                    forwardExpiries.Add(chainItem.ExpDate.ToString("yyMMdd") + "," + chainItem.MY + "," + chainItem.Underlying);
                }
            }

            List<string> sortedExpiries = expiries.ToList();
            sortedExpiries.Sort();

            List<string> sortedForwardExpiries = forwardExpiries.ToList();
            sortedForwardExpiries.Sort();

            ExpDate = expDate;
            // Month is weighted by 10000, so March 2024 gives 32024; zero means no month or year
            // was given.
            YearMonth = year + 10000 * month;
            if (items == null || items.Length == 0)
            {
                Items = new IOptionChainItem[0];
                return;
            }

            // With neither month/year nor date, forward 2 takes the date of the second sorted
            // forward key. A nonzero forward outside 1..count yields no items, and forward 0 takes
            // the earliest of all expiries.
            if (YearMonth == 0 && ExpDate == DateTime.MinValue)
            {
                if (forward > 0 && forward <= sortedForwardExpiries.Count)
                {
                    ExpDate = DateTime.ParseExact(sortedForwardExpiries[forward - 1].Split(',')[0], "yyMMdd", null);
                }
                else
                {
                    if (forward != 0)
                    {
                        Items = new IOptionChainItem[0];
                        return;
                    }

                    ExpDate = DateTime.ParseExact(sortedExpiries[0].Split(',')[0], "yyMMdd", null);
                }
            }

            if (YearMonth > 0)
            {
                // Month 1 to 13 picks a letter, followed by the two-digit year, so month 3 and
                // year 2024 give "H24"; a month outside that range throws.
                string mY = "FGHJKMNQUVXZC"[month - 1] + (year % 100).ToString("00");
                Items = items.Where((IOptionChainItem item) => item.MY == mY).ToArray();
                if (Items.Length != 0)
                {
                    ExpDate = Items[0].ExpDate;
                }
            }
            else
            {
                // The whole DateTime must match, so a time component on either side prevents a
                // match. On success YearMonth is rebuilt from the first item.
                Items = items.Where((IOptionChainItem item) => item.ExpDate == ExpDate).ToArray();
                if (Items.Length != 0)
                {
                    YearMonth = Items[0].Year + 10000 * Items[0].Month;
                }
            }
        }

        public FilteredOptionChain(string root, string quarter, int year, IOptionChainItem[] items)
        {
            int month = 0;
            if (quarter.Length != 2 || quarter.IndexOf("Q", 0, StringComparison.CurrentCultureIgnoreCase) != 0 || int.TryParse(quarter[1].ToString(), out month))
            {
                month *= 3;
            }

            if (items == null || items.Length == 0)
            {
                Items = new IOptionChainItem[0];
            }
            else
            {
                Items = items.Where((IOptionChainItem item) => item.Month == month && item.Year == year && item.Symbol.IndexOf(quarter, 0, StringComparison.CurrentCultureIgnoreCase) >= 0).ToArray();
            }
        }
        public IOptionChainItem[] Items { get; private set; }
        public DateTime ExpDate { get; private set; }
        public int YearMonth { get; private set; }
    }
}
