using System;

namespace DORLABEX.IPA.Interfaces
{
    /// <summary>
    /// One retrieval: symbols, fields, and the callback that gets the result table.
    /// </summary>
    public interface IIPARequest
    {
        IIPASymbol[] Symbols { get; }
        IIPAField[] Fields { get; }
        Action<int, string, string[,]> Callback { get; }
    }
}
