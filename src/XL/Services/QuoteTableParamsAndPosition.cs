/*
 * Pairs a quote-table parameter set with the worksheet position it belongs to, as two settable
 * properties with no logic.
 */
using DORLABEX.Base;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Services
{
    public class QuoteTableParamsAndPosition : IParamsAndPosition<XLQuoteTableParams>
    {
        public XLQuoteTableParams Params { get; set; }
        public XLPosition Position { get; set; }
    }
}
