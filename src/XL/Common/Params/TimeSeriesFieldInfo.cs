/*
 * Mutable time series field metadata, held in plain auto-properties. It is built either empty and
 * filled through setters, or as a copy of another ITimeSeriesFieldInfo's sixteen values.
 */
using DORLABEX.Base.TimeSeries;

using CU.ShMem;

namespace XL.Common.Params
{
  public class TimeSeriesFieldInfo : ITimeSeriesFieldInfo
  {
    #region Constructors
    /// <summary>
    /// Leaves strings null, ID zero, both FlatType properties at their default value and every flag
    /// false.
    /// </summary>
    public TimeSeriesFieldInfo()
    { }
    /// <summary>
    /// Copies each property by assignment, so later setters on either object leave the other
    /// unchanged. A null other throws NullReferenceException on the first read.
    /// </summary>
    public TimeSeriesFieldInfo(ITimeSeriesFieldInfo other)
    {
      ID = other.ID;
      Name = other.Name;
      Caption = other.Caption;
      Description = other.Description;
      FieldType = other.FieldType;
      DisplayType = other.DisplayType;
      ExcSuffixes = other.ExcSuffixes;
      TargetsAndExchanges = other.TargetsAndExchanges;
      ParentName = other.ParentName;
      Unit = other.Unit;
      IsForexConvertible = other.IsForexConvertible;
      IsUnitConvertible = other.IsUnitConvertible;
      Targets = other.Targets;
      IsDefault = other.IsDefault;
      EvalFlavor = other.EvalFlavor;
      TreePath = other.TreePath;
    }
    #endregion

    #region ITimeSeriesFieldInfo Members
    public int ID { get; set; }
    public string Name { get; set; }
    public string Caption { get; set; }
    public string Description { get; set; }
    public FlatType FieldType { get; set; }
    public FlatType DisplayType { get; set; }
    public string ExcSuffixes { get; set; }
    public string TargetsAndExchanges { get; set; }
    public string ParentName { get; set; }
    public string Unit { get; set; }
    public bool IsForexConvertible { get; set; }
    public bool IsUnitConvertible { get; set; }
    public string Targets { get; set; }
    public bool IsDefault { get; set; }
    public string EvalFlavor { get; set; }
    public string TreePath { get; set; }
    #endregion
  }
}
