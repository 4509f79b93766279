using DalleZo.Avalanche.RecordSuite;

namespace DalleZo.Avalanche.PlugIn
{
  /// <summary>
  /// delegate for updating analytic views (market depth, profile)
  /// </summary>
  public delegate void AnalyticFieldsChangedDelegate(RecordAnalytics recordAnalytics, RecordField[] changedFields);
}
