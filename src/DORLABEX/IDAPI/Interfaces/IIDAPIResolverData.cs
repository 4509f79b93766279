using System;

namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// What the resolver found out about a symbol.
    /// </summary>
    public interface IIDAPIResolverData
    {
        bool IsIDAPISymbol { get; }
        bool HasTimeSeriesFields { get; }
        string AssetType { get; }
        int AssetTypeCode { get; }
        string Description { get; }
        string EvaluationSnap { get; }
        DateTime DataStartDate { get; }
        string PrimarySEDOL { get; }
        string CountryOfQuotationISO { get; }
    }
}
