using System;

namespace DORLABEX.IPA.Interfaces
{
    /// <summary>
    /// A field of IPA data.
    /// </summary>
    public interface IIPAField
    {
        string Name { get; }
        string Description { get; }
        Type Type { get; }
        bool Presentable { get; }
        string ServerName { get; }
    }
}
