using System;

namespace DORLABEX.WELSALIO.Interfaces
{
    /// <summary>
    /// A column of WELSALIO record data.
    /// </summary>
    public interface IITDSField
    {
        string Name { get; }
        Type Type { get; }
        string WebICEName { get; }
        bool OnlyWebICE { get; }
    }
}
