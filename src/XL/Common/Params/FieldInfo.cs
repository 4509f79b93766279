using System;
using System.Collections.Generic;
using XL.Common.Interfaces;

namespace XL.Common.Params
{
  /// <summary>
  /// A plain settable implementation of IFieldInfo, which itself exposes getters only.
  /// </summary>
  public class FieldInfo : IFieldInfo
  {
    /// <summary>
    /// Official QuoteMaster shortname for field (for RTD)
    /// </summary>
    public string RtdName { get; set; }
    /// <summary>
    /// Short name used in Excel (for Excel Ticket and new Excel Tools)
    /// </summary>
    public string ShortName { get; set; }
    /// <summary>
    /// Long name used in Excel, used in Debug when User registering to the service
    /// </summary>
    public string LongName { get; set; }
    /// <summary>
    ///  Long name used by user
    /// </summary>
    public string DisplayName { get; set; }
    /// <summary>
    /// .Net/C# data type of this field.
    /// </summary>
    public Type ValueType { get; set; }
    /// <summary>
    /// Field type
    /// </summary>
    public string Type { get; set; }
    /// <summary>
    /// Field value uses for calculating forex
    /// Example: 'Average Black Price' and 'FactorLossRatePS' field
    /// </summary>
    public bool ForexConvertible { get; set; }
    /// <summary>
    /// Field value will change due to change in Unit
    /// Example: FactorLossRatePS field
    /// </summary>
    public bool UnitConvertible { get; set; }
    /// <summary>
    /// Field unit
    /// Example: FactorLossRatePS field in "CAD/BTU"
    /// </summary>
    public string UomUnit { get; set; }
    /// <summary>
    /// Field currency
    /// Example: FactorLossRatePS field in "CAD/BTU"
    /// </summary>
    public string UomCurrency { get; set; }
    /// <summary>
    /// Suffix symbols which work only when specific symbol type and market segment
    /// Ex: 0_XLON for price symbols in LSE market
    /// </summary>
    public IList<string> SymbolSufix { get; set; }
    /// <summary>
    ///Top-most flex tree parent symbol.
    /// </summary>
    public string FlexParentSymbol { get; set; }
    /// <summary>
    /// Return whether this field is Option field or not
    /// </summary>
    public bool IsOptionField { get; set; }
    /// <summary>
    /// Return whether this field is Price field or not
    /// </summary>
    public bool IsPriceField { get; set; }
  }
}
