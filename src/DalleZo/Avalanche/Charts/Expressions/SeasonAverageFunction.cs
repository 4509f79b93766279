/*
 * Exposes one named expression function that turns a call with a root symbol and a year into a new
 * SeasonAverageChartDataSource, using the season and the expired-contract flag fixed at
 * construction.
 */
using System;
using CommonUtility;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;


namespace DalleZo.Avalanche.Charts.Expressions
{
  public class SeasonAverageFunction : Function
  {
    public SeasonAverageFunction(Kit kit, TimeSeriesProperties timeSeriesProperties, string name, ESeason season, bool includeExpired)
    {
      Param.NotNull(kit);
      myKit = kit;
      myTimeSeriesProperties = timeSeriesProperties;
      myName = name;
      mySeason = season;
      myIncludeExpired = includeExpired;
    }

    public Type GetReturnType()
    {
      return typeof(SeasonAverageChartDataSource);
    }

    public Type[] GetParameterTypes()
    {
      return new Type[] { typeof(SymbolToken), typeof(int) };
    }

    /// <summary>
    /// Parameters arrive in the order given by GetParameterTypes: a SymbolToken root, then an int
    /// year; every call creates a fresh data source.
    /// </summary>
    public object Call(object[] parameters)
    {
      string root = (parameters[0] as SymbolToken).Value;
      int year = (int) (parameters[1]);

      return new SeasonAverageChartDataSource(myKit, myTimeSeriesProperties,root, year, mySeason, myIncludeExpired);
    }

    public string GetName()
    {
      return myName;
    }

    public string[] GetParameterDiscriminators()
    {
      // One entry per parameter; a new string array of length 2 holds two nulls.
      return new string[2];
    }

    #region coeffectors

    private readonly Kit myKit;
    private readonly TimeSeriesProperties myTimeSeriesProperties;
    #endregion

    #region private implementation

    private readonly string myName;
    private readonly ESeason mySeason;
    private readonly bool myIncludeExpired;

    #endregion
  }
}
