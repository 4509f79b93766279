/*
 * Holds a time-series parameter set together with its worksheet position, as two settable
 * properties and no other behaviour.
 */
using System;
using DORLABEX.Base;
using XL.Common;
using XL.Common.Enums;
using XL.Common.Interfaces;
using XL.Common.Params;
using XL.Core;
using XL.Core.Block;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;
using CU.ShMem;


namespace XL.Services
{
    public class TimeSeriesParamsAndPosition : IParamsAndPosition<XLTimeSeriesParams>
    {
        public XLTimeSeriesParams Params { get; set; }
        public XLPosition Position { get; set; }
    }
}
