/*
 * Declares callbacks for base-currency arrival (currency code, UoM series and properties),
 * currency code changes and ergonomic name changes, and the four EGreekDisplayFormat choices.
 */
using System.Drawing.Printing;
namespace DalleZo.Avalanche
{
    public delegate void BaseCurrencyReceivedDelegate(string currencyCode, UoMTimeSeries uomTS, DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties timeSeriesProperties);
    public delegate void CurrencyCodeChanged(CurrencyCode cc);
    public delegate void ErgonomicNameChanged(ErgonomicName n);
    //========================================================================
    public enum EGreekDisplayFormat
    {
        Raw,
        Ticks,
        RoundedTicks,
        Price
    }
}
