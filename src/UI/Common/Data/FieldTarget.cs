using System;

namespace UI.Common.Data
{
    /// <summary>
    /// Bit flags, each member a single bit so targets can be combined; All is 255, every bit from
    /// Quote to BSParam.
    /// </summary>
    [Flags]
    public enum FieldTarget
    {
        /// <summary> No targets </summary>
        Empty = 0, /// <summary> Applies to real time </summary>
        Quote = 1, /// <summary> Applies to tick data </summary>
        Tick = 2, /// <summary> Applies to historical intraday </summary>
        Intraday = 4, /// <summary> Applies to eod daily </summary>
        Daily = 8, /// <summary> Applies to eod weekly </summary>
        Weekly = 16, /// <summary> Applies to eod monthly </summary>
        Monthly = 32, /// <summary> Applies to options </summary>
        Option = 64, /// <summary> Applies to Black Scholes calculated </summary>
        BSParam = 128, /// <summary> Applies to any target </summary>
        All = 255
    }
}
