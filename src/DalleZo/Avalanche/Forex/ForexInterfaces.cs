using System;
using System.Collections.Generic;
using CommonUtility;

namespace DalleZo.Avalanche.Forex
{
  /// <summary>
  /// Indicates which current currency conversion mode should be used when currency is a "future" currency
  /// internally, e.g. "BRL9DA08". Making an explicit call passing ECurrencyConversionMode to Forex Manager
  /// way of conversion gets is to take upgrade-proof control over how future currency is handled. In original
  /// release of the downwards-compatible conversion routines, current mode is not respected and such currencies
  /// are always handled via NYMEX computation of nearby rates.
  /// </summary>
  public enum ECurrencyConversionMode
  {
    /// <summary>
    /// Current date to the (not-existent) spot date.
    /// </summary>
    ECMSpot,

    /// <summary>
    /// Current date to the currency expiration date due to respect T+2 spot convention for currency pairs.
    /// </summary>
    ECMExpDay,
    
    /// <summary>
    /// Same as ExpDay, but with a small twist respecting the fact that expiration may be far forward in
    /// future, and effective rate autors of IDFX tend to use longer forwards, not shorter one. Instead
    /// of nearby date, we use "average date" by moving it forth to 21th day of the expiration month.
    /// This kind of currency conversion is frequently more designated for generation of issuable 
    /// invoices/reports.
    /// </summary>
    ECMExpMonth
  }

  /// <summary>
  /// Entry point for both forex and unit conversion managers.
  /// </summary>
  public interface ForexAndUnitConversionFacet
  {
    IForexManager GetForexConversion();

    IUnitManager GetUnitConversion();
  }

  /// <summary>
  /// Interface of the actual forex conversion routines.
  /// </summary>
  public interface IForexManager
  {
    /// <summary>
    /// Simplest forex conversion method. Forex conversion is tied to the current date. On invocation, the framework
    /// will determine the FS currency symbols forming required two IDFX rates (if required) and then request rates from the
    /// symbol server. Sufficient time is required for the symbol server to see and process the request. During that time,
    /// GetRecord<T>From methods will return BRSM-somewhere values. 
    /// This method has the capability to tell when FS defines currencyTo as the future currency 
    /// for the future onside of currencyFrom-currencyTo pair. Thus, GBPUSD from 158-09/2008 would return as usual, but 
    /// GBPUSD from 158-10/2008 would return NaN as USD October futures are not defined. This method will also return NaN
    /// if currency pairs would require more than one hop from the future currency to the spot currency (e.g. GBPUSD from 158-10/2008
    /// would return NaN as hop from October to spot discounting is needed).
    /// Since IDFX rates are used in conversion, there may be severe data integrity issue when asking for foreign currencies
    /// with dash-infested futures expirations. (For example, BRLZA10 is defined after futures, but those futures are rare.) In such case,
    /// NYMEXHotForwards (item 730) might step in and help to divide expiration date of currency by 0 indicating beginning of time.
    /// </summary>
    /// <param name="currencyFrom">Source currency</param>
    /// <param name="currencyTo">Target currency</param>
    /// <param name="amount">Amount to convert</param>
    /// <remarks>
    /// <para>When communicating with symbol server, framework computes hottest IDFX symbol for requested currency pair.
    /// Usually it would be "IDFX" root for regular traded pairs (JPYUSD -> IDFXUSDJPY), or a contract month symbol
    /// for futures (BRL09F07 -> IDFXUSDBRLF07), called 'split' representation.</para>
    /// <para>When constructing historic queries, framework prescribes not to use currency futures until they expire
    /// as most of them are illiquid and thus outdated at the time of expiration. In such case, framework will return
    /// 'outright' representation.</para>
    /// <para>'cross' representation is used for the three-currency-and-one-hop-away scenario, in which framework 
    /// communicates to server given future rate to spot IDFX</para>
    /// </remarks>
    double ConvertForex(string currencyFrom, string currencyTo, double amount);

    /// <summary>
    /// Historic forex conversion method. Returned value will depend into the past in case when currencyFrom would be
    /// not defined for a certain period.
    /// </summary>
    /// <param name="currencyFrom">Source currency</param>
    /// <param name="fromRate">Timestamp for the source currency</param>
    /// <param name="currencyTo">Target currency</param>
    /// <param name="toRate">Timestamp for the target currency</param>
    /// <param name="amount">Amount to convert</param>
    /// <remarks>
    /// <para>This method takes its similar behavior from the current forex conversion method, but also adds the ability to 
    /// "convert a future rate in a historic time"; its similarity is thus limited to the actual contents of the 
    /// constructed query.</para>
    /// <para>Partial rates are ignored.</para>
    /// <para>Spot rates are resolved as usual; ignoring spot currency's timestamp is consistent with current forex behaviour.</para>
    /// <para>Timestamped rates use similar mechanism. In particular, when pairing a rate with a future, framework will 
    /// prefer continuing into the future with 'split' query representation. In all other cases it will build 'outright'
    /// representation.</para>
    /// <para>In certain ambiguous cases (e.g. F06JPY from 06/2008, KRW06N08 from 11/2008), framework will attempt to
    /// mix the current time into the past time (KRW06N08 from 06/2008) in order to attempt to set 'some' future date instead
    /// of getting a rate from stale expiration-dash-infested IDFX rate. In all of those cases, query is built using
    /// 'outright' representation.</para>
    /// <para>'cross' representation is also used in this method.</para>
    /// </remarks>
    double ConvertForex(string currencyFrom, double fromRate, string currencyTo, double toRate, double amount);

    /// <summary>
    /// Every currency code the manager knows, which may include codes without IDFX rates.
    /// </summary>
    List<string> AllCurrencyCodes();

    /// <summary>
    /// A list of ISO 4217 currency codes for which IDFX forex are available.
    /// </summary>
    List<string> IDFXCurrencyCodes();

    /// <summary>
    /// Returns the currency symbol for the current spot rate. 
    /// </summary>
    string GetCurrencySymbol(string currencyCode);

    /// <summary>
    /// Returns the currency symbol for the convertion mode and ExpDate rate.
    /// </summary>
    string GetCurrencySymbol(string currencyCode, ECurrencyConversionMode cMode, DalleZo.Utility.Date expDate);
  }

  /// <summary>
  /// Unit tables load asynchronously; StatusSource reports when they are available.
  /// </summary>
  public interface IUnitManager : StatusSource
  {
    List<UnitItem> AllConversionUnits();

    List<CrossUnitItem> AllCrossConversionUnits();

    /// <summary>
    /// Convert an amount from one unit to another.
    /// </summary>
    /// <param name="fromUnit">Source unit</param>
    /// <param name="toUnit">Target unit</param>
    /// <param name="isRelative">Relative do not pass if target unit scale is known</param>
    /// <param name="amount">Amount to convert</param>
    /// <param name="root">Symbol root (for symbol-specific conversion units such as Bbl-Mt-Naphta</param>
    /// <returns>The converted number</returns>
    double ConvertUnit(string fromUnit, string toUnit, bool isRelative, double amount, string root = null);

    /// <summary>
    /// The rate carries the scale and offsets, so repeated conversions can reuse one object instead
    /// of calling ConvertUnit each time.
    /// </summary>
    IUnitRate GetScaleRate(string fromUnit, string toUnit, bool isRelative, string root = null);
  }

  /// <summary>
  /// A linear conversion with offsets on both sides; ConvertInverse must undo Convert for the same
  /// rate.
  /// </summary>
  public interface IUnitRate
  {
    double Rate { get; }
    double OffsetFrom { get; }
    double OffsetTo { get; }

    double Convert(double val);
    double ConvertInverse(double val);
  }
}
