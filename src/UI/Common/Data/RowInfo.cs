using System.Collections.Generic;

namespace UI.Common.Data
{
    /// <summary>
    /// Row data listing its flex exchanges.
    /// </summary>
    public interface RowInfo
    {
        List<string> FlexExchanges { get; }
    }
}
