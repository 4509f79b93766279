/*
 * Builds the collection of season-average expression functions, one per season value, each
 * registered under the fixed name that expressions use to call it. All ten are created with
 * includeExpired false, so none of them takes the expired-symbol path of
 * SeasonAverageChartDataSource. Every function shares the same kit and time series properties.
 */
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Charts.Expressions
{
  public class SeasonAverageFunctionFinder
  {
    public static FunctionCollection Create(Kit kit, TimeSeriesProperties timeSeriesProperties)
    {
      FunctionCollection result = new FunctionCollection();
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "SUMMER", ESeason.ESSummer, false));
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "WINTER", ESeason.ESWinter, false));
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "ANNUAL", ESeason.ESWholeYear, false));
      // CAL maps to ESWholeYearAlt, a season value distinct from ANNUAL's ESWholeYear.
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "CAL", ESeason.ESWholeYearAlt, false));
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "QUARTER1", ESeason.ESQuarter1, false));
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "QUARTER2", ESeason.ESQuarter2, false));
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "QUARTER3", ESeason.ESQuarter3, false));
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "QUARTER4", ESeason.ESQuarter4, false));
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "SEMIANNUAL1", ESeason.ESSemiAnnual1, false));
      result.Add(new SeasonAverageFunction(kit, timeSeriesProperties, "SEMIANNUAL2", ESeason.ESSemiAnnual2, false));
      return result;
    }
  }
}
