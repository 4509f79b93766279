using System;
using System.Collections.Generic;

namespace XL.Common.Interfaces
{
  /// <summary>
  /// Read-only field metadata; FieldInfo is the settable implementation.
  /// </summary>
  public interface IFieldInfo
  {
    /// <summary>
    /// Official QuoteMaster shortname for field (for RTD)
    /// </summary>
    string RtdName { get; }
    /// <summary>
    /// Short name used in Excel (for Excel Ticket and new Excel Tools)
    /// </summary>
    string ShortName { get; }
    /// <summary>
    /// Long name used in Excel, used in Debug when User registering to the service
    /// </summary>
    string LongName { get; }
    /// <summary>
    /// Long name used by user
    /// </summary>
    string DisplayName { get; }
    /// <summary>
    /// .Net/C# data type of this field
    /// </summary>
    Type ValueType { get; }
    /// <summary>
    /// Field type
    /// </summary>
    string Type { get; }
    /// <summary>
    /// Field value uses for calculating forex
    /// Example: 'Average Black Price' and 'FactorLossRatePS' field
    /// </summary>
    bool ForexConvertible { get; }
    /// <summary>
    /// Field value will change due to change in Unit
    /// Example: FactorLossRatePS field
    /// </summary>
    bool UnitConvertible { get; }
    /// <summary>
    /// Field unit
    /// Example: FactorLossRatePS field in "CAD/BTU"
    /// </summary>
    string UomUnit { get; }
    /// <summary>
    /// Field currency
    /// Example: FactorLossRatePS field in "CAD/BTU"
    /// </summary>
    string UomCurrency { get; }
    /// <summary>
    /// Suffix symbols which work only when specific symbol type and market segment
    /// Ex: 0_XLON for price symbols in LSE market
    /// </summary>
    IList<string> SymbolSufix { get; }
    /// <summary>
    ///Top-most flex tree parent symbol.
    /// </summary>
    string FlexParentSymbol { get; }
    /// <summary>
    /// Return whether this field is Option field or not
    /// </summary>
    bool IsOptionField { get; }
    /// <summary>
    /// Return whether this field is Price field or not
    /// </summary>
    bool IsPriceField { get; }
  }
}
