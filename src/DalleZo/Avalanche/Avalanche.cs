using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;

using RenviRio;
using DSType = System.Int32;

namespace DalleZo.Avalanche
{
   /// <summary>
   /// Base interface for option chain item
   /// </summary>
   public interface IOptionChainItem
   {
      string Symbol { get; }
      string Underlying { get; }
      int Month   { get; }
      int Year    { get; }
      int Quarter { get; }
      string MY   { get; }
      double StrikePrice { get; }
      int StrikeInt { get; }
      bool IsPut  { get; }
      bool IsCall { get; }
      DateTime ExpDate { get;}
   }

   /// <summary>
   /// Interface to provide buffer size for prints/spools on the inheriting object.
   /// </summary>
   public interface IPage
   {
      /// <summary>
      /// Buffer size to step up by as the page is printed/spooled by the inheriting object.
      /// </summary>
      int BufferSize { get; }
   }

   /// <summary>
   /// The format that defines how a price is displayed and compared
   /// 
   /// Any number of components may want to know the precision, add a pair of 
   /// decimal points per the fmt string (already present after any thousand seperators), etc.  
   /// 
   /// N.B. these objects are immutable.
   /// </summary>
   public interface IPriceFormatter
   {
      /// <summary>
      /// Format the price, return a string
      /// </summary>
      string Format(Price p);
      /// <summary>
      /// Format the price in the given display format, return a string
      /// </summary>
      string Format(Price p, ValueDisplayFormat fmt);
      /// <summary>
      /// Parse the string, return a price
      /// </summary>
      Price Parse(string s);
      /// <summary>
      /// Parse the string, return a price
      /// </summary>
      Price Parse(string s, ValueDisplayFormat fmt);
      //
      // query the object:
      //
      string Describe();
      bool IsTruncated { get; }
   }

   /// <summary>
   /// updater used by commodity form to rename symbols in expressions
   /// </summary>
   public interface ISymbolEditReplacer
   {
      int ReplaceSymbol(string oldSymbol, string newSymbol);
   }
  
   /// <summary>
   /// A list of symbol strings for one root that fills in asynchronously; StatusChanged fires as
   /// IsReady or IsError change, so Items is read only once IsReady is true.
   /// </summary>
   public interface ISymbolsList : IDisposable
   {
      string Root
      {
         get;
      }

      string[] Items
      {
         get;
      }

      bool IsReady
      {
         get;
      }

      bool IsError
      {
         get;
      }

      string ErrorMessage
      {
         get;
      }

      event EventHandler StatusChanged;
   }

   public interface ISymbolsListFacet
   {
      /// <summary>
      /// Returns a disposable list; the caller owns it and must dispose it to release the
      /// underlying request.
      /// </summary>
      ISymbolsList GetSymbolsListFor(string root, ESymbolsListType listType);
   }

   /// <summary>
   /// A symbol name that can change over time; Changed fires when SymbolName is re-resolved, while
   /// OriginalSymbolName keeps the name as first given.
   /// </summary>
   public interface IVolatileSymbolName : IDisposable
   {
      string OriginalSymbolName { get; }

      /// <summary>
      ///       Points to the third chain link, for example nymex feb, d02 even when the second chain link is the physical.  Hence,
      ///       getting the Symbol property and then commodity forming it will work on the non-volatile name.  For example, aluminum nymex
      ///       on december everyone wants january instead of spot.  But aluminum nymex forming Symbol [A0-W0, w[0]] would mean spot. 
      /// </summary>
      string SymbolName { get; }

      bool IsReady { get; }

      bool IsError { get; }

      event EventHandler Changed;
   }

   /// <summary>
   /// Disposable; callers that obtain one from IWorkdayCheckerFacet are responsible for disposing
   /// it.
   /// </summary>
   public interface IWorkdayChecker : IDisposable
   {    
      bool IsWorkingDay(DalleZo.Utility.Date d);
      /// <summary>
      /// The order and inclusiveness of d1 and d2 are set by the implementation, so callers should
      /// not assume a sign for reversed dates.
      /// </summary>
      int NumberOfWorkingDaysBetween(DalleZo.Utility.Date d1, DalleZo.Utility.Date d2);
   }

   public interface IWorkdayCheckerFacet
   {
      IWorkdayChecker GetWorkdayCheckerFor(SymbolName symbolName);
   }

   public interface InstrumentSearchFacet
   {
      LiveInstrumentSearch GetInstrumentSearchFor(string query);
   }

   /// <summary>
   /// Interest Rates Facet (in static ambient context) provides access to reference interest rates. Reference interest rate is single
   ///    interest rate per exchange or currency.
   /// </summary>
   /// <remarks>
   /// <para>Framework theoretical calculations and Forex Conversion and some other places need interest rate for specific exchange or
   /// currency pair. This interface provides interest rates envisioned for aforementioned usage.</para>
   /// <para>Downloads all interest rates on server connect and updates them on a daily basis. Offers simple structure (Interest Rate, Exchange, Currency)</para>
   /// </remarks>
   public interface InterestRatesFacet
   {
      /// <summary>
      /// Raised when data request completed
      /// </summary>
      event Action InterestRatesReady;
      /// <summary>
      /// If received atleast once, all interest rates we need (per currenct currency ISO code, per exchange) are set up
      /// and will never be un-set.
      /// </summary>
      bool AreInterestReatesReady
      {
         get;
      }

      // Following three would have been better implemented if we use some dictionary-treelike data structure

      InterestRate GetInterestRateForCurrency(string currencyId);
      /// <summary>
      /// Each exchange or currency has a single reference rate, so one lookup returns at most one
      /// rate.
      /// </summary>
      InterestRate GetInterestRateForExchange(string exchange);
      string[] AllCurrencies
      { get; }
      string[] AllExchanges
      { get; }

      /// <summary>
      /// default files does have a 'USD' record, USD is sometimes used as default currency but to actually use this
      /// one, you have to ask for it explicitly -- because, if you want situation which is more implementation-inspecific,
      /// you may ask for default rate, which depends on invariant structure of InterestRates.txt: first record is default record
      /// </summary>
      string DefaultCurrency
      { get; }

      /// <summary>
      /// The idea is file download should be asynchronous. But then, after it finished, we need to update windows controls that use it,
      /// and that is something we want to do synchronously -- you don't want your Quote Board to paint randomly colored cells just because
      /// thread context switch caught forex conversion intermediate state. Therefore, file download is initiated from the framework server
      /// connection routines where effect server messages are received* , but after it finished, consumer code is responsible for
      /// "armageddon button press".
      /// </summary>
      void FireInterestRatesReady();
   }

   /// <summary>
   /// Search results are reference counted and report progress through StatusSource; Hits is
   /// meaningful once StatusCode is Ok.
   /// </summary>
   public interface LiveEnablementInfoSearch : Avalanche.StatusSource, DalleZo.Utility.RefCounted
   {
      void CancelSearch();

      EnablementInfo[] Hits { get; }
   }

   /// <summary>
   /// Info about forex
   /// </summary>
   public interface LiveForexList : Avalanche.StatusSource, DalleZo.Utility.RefCounted
   {
      bool ExactMatch { get; }

      SearchedForex[] Hits { get; }
   }

   /// <summary>
   /// Format definition for a symbol; when IsSnapshot is true the value is not kept live and
   /// Refresh must be called to re-fetch it.
   /// </summary>
   public interface LiveFormatDef : Avalanche.StatusSource, DalleZo.Utility.RefCounted
   {
      FormatDefinition FormatDef { get; }

      bool IsSnapshot { get; set; }

      void Refresh();

      event FormatDefChanged FormatDefChanged;
   }

   public interface LiveFuturesSearch : Avalanche.StatusSource, DalleZo.Utility.RefCounted
   {
      string Root { get; }

      void CancelSearch();

      SearchedFutures[] Hits { get; }
   }

   /// <summary>
   /// CancelSearch stops an outstanding request; Hits then holds whatever arrived before
   /// cancellation.
   /// </summary>
   public interface LiveInstrumentSearch : Avalanche.StatusSource, DalleZo.Utility.RefCounted
   {
      void CancelSearch();

      SearchedInstrument[] Hits { get; }
   }

   public interface LiveOptionChainSearch : Avalanche.StatusSource, DalleZo.Utility.RefCounted
   {
      void CancelSearch();

      string UnderlyerSymbol { get; }

      SearchedOption[] Hits { get; }
   }

   public interface LiveSymbolList : Avalanche.StatusSource, DalleZo.Utility.RefCounted
   {
      bool ExactMatch { get; }

      SearchedSymbol[] Hits { get; }
   }

   public interface LiveSymbolSearch : Avalanche.StatusSource, DalleZo.Utility.RefCounted
   {
      void CancelSearch();

      bool ByDescription { get; }
      
      bool ByExchange { get; }

      bool ForForex { get; }

      SymbolCategory[] Hits { get; }
   }

   public interface OptionChainSearchFacet
   {
      LiveOptionChainSearch GetOptionChainSearchFor(string query);
   }

   /// <summary>
   /// Numeric values are stable and may be persisted or sent over the wire, so do not renumber.
   /// </summary>
   public enum PriceFormatType
   {
      Standard = 0,
      Truncated = 1,
      Platts = 2
   }

   /// <summary>
   /// Decimal has no fractional display; OneFraction and TwoFractions select one or two levels of
   /// fractional notation.
   /// </summary>
   public enum PriceFractionType
   {
      Decimal = 0, 
      OneFraction = 1,
      TwoFractions = 2
   }

   /// <summary>
   /// Specialized forms of symbols containing currency information
   /// </summary>
   public interface SearchedForex
   {
      string Kit {get;}

      string Symbol {get;}

      string Contributor {get;}

      string Currency {get;}   

      string Delivery {get;}

      string Source {get;}

      bool Match {get;}
   }

   public interface SearchedFutureOption : SearchedOption
   {
      /// <summary>
      /// Future aggregation's basic representation in certain format
      /// </summary>
      string MY
      {
         get;
      }

   }

   /// <summary>
   /// Specialized forms of symbols containing futures information
   /// </summary>
   public interface SearchedFutures
   {
      string Symbol {get;}

      string Root   {get;}

      int Month     {get;}

      int Year      {get;}
   }

   public interface SearchedInstrument
   {
      string Symbol
      {
         get;
      }
     
      InstrumentType InstrumentType
      {
         get;
      }
   }

   public interface SearchedOption 
   {
      string Symbol { get;}

      double StrikePrice {get;}

      bool IsPut {get;}

      bool IsCall {get;}
   }

   public interface SearchedOptionInstrument : SearchedInstrument
   {
      bool IsPut
      {
         get;
      }

      bool IsCall
      {
         get;
      }

      int Month
      {
         get;
      }

      int Year
      {
         get;
      }

      int Strike
      {
         get;
      }

      string Underlyer
      {
         get;
      }
   }
   
   public interface SearchedSymbol
   {
      string Kit {get;}

      string Exchange {get;}

      SymbolType SymbolType {get;}

      string Symbol {get;}

      string Forward {get;}

      string Desc {get;}

      string Source {get;}

      bool Match {get;}
   }

   /// <summary>
   /// Callback sent by ServerMessages.GetSecurityCurrency
   /// </summary>
   public delegate void SecurityCurrencyReceivedDelegate(string currencyCode, RecordUoM record);

   /// <summary>
   /// Interface for any data server requests 
   /// </summary>
   public interface ServerDataRequest
   {
      void RequestData();

      void Terminate();

      SymbolName SymbolName { get; }

      TimeSeriesSuite.Aggregation Aggregation { get; }

      bool IsLive { get; }

      bool IsReady { get; }
   }

   /// <summary>
   /// Each flag sets the initial checked state of the matching section when the import/export form
   /// opens.
   /// </summary>
   public delegate void ShowImportExportFormDelegate( bool initialCheckExternalData, bool initialCheckExpressionShortcuts, bool initialCheckTimeTemplates);

   /// <summary>
   /// Raised by a StatusSource whenever its StatusCode or StatusDescription changes; the source is
   /// passed so one handler can serve many sources.
   /// </summary>
   public delegate void StatusChanged( StatusSource source);

   /// <summary>
   /// Serializable, so the numeric values must stay fixed across builds.
   /// </summary>
   [Serializable]
   public enum StatusCode
   {
      /// <summary>
      /// status code is OK
      /// </summary>
      Ok	= 0,
 
      /// <summary>
      /// Error is encountered
      /// </summary>
      Error	= 1,

      /// <summary>
      /// Status code Downloading
      /// </summary>
      Downloading	= 2,
   }

   /// <summary>
   /// description of a status
   /// </summary>
   public interface StatusDescription
   {
      /// <summary>
      /// Redeclared so implementations provide the user-visible status text through ToString.
      /// </summary>
      string ToString();
   };

   public interface StatusSource
   {
      StatusCode StatusCode { get; }

      StatusDescription StatusDescription { get; }

      event StatusChanged StatusChangedEvent;
   }

   /// <summary>
   /// If true, will be rechecked after a SSLR (portfolio refresh). Like snapshot, but SSLR counts as live.
   /// </summary>
   public interface SymbolBelongsTo : DalleZo.Utility.RefCounted, StatusSource
   {
      void CancelQuery();

      bool IsMySymbol { get; }
   }

   public interface SymbolCategory
   {
      string Kit { get; }


      string Exchange { get; }

     
      SymbolType SymbolType { get; }


      string Symbol { get; }


      string Desc { get; }


      string Source { get; }


      bool ExactMatch { get; }


      /// <summary>
      /// unexpiredOnly filters out expired contracts from the returned list.
      /// </summary>
      LiveSymbolList GetSymbols( bool unexpiredOnly );
      LiveForexList  GetForexes();
   }

   public interface SymbolContainmentFacet
   {
      /// <summary>
      /// The returned query is reference counted; CancelQuery stops it and IsMySymbol is valid only
      /// once the status is Ok.
      /// </summary>
      SymbolBelongsTo SymbolBelongsTo( SymbolName symbol );
   }

   /// <summary>
   /// Interface for storing variety of objects by symbol name.
   /// </summary>
   public interface SymbolInfoFacet
   {
      LiveFormatDef GetFormatDefFor( SymbolName s);

      ErgonomicName GetErgonomicNameFor( SymbolName s );

      TimeZoneOffset GetTimeZoneOffsetFor( SymbolName s );
      CurrencyCode GetCurrency(SymbolName s);


      /// <summary>
      /// Overloads with isSnapshot return objects that are not kept live; the one-argument forms
      /// give live objects.
      /// </summary>
      LiveFormatDef GetFormatDefFor( SymbolName s, bool isSnapshot );

      ErgonomicName GetErgonomicNameFor( SymbolName s, bool isSnapshot );

      TimeZoneOffset GetTimeZoneOffsetFor( SymbolName s, bool isSnapshot );

      /// <summary>
      /// This is final check app of symbols can be loaded in the ERGO symbol server.
      /// </summary>
      bool IsQuotesOnlySymbol(SymbolName s);

      /// <summary>
      /// callback receives a map from each requested symbol to its alias; with forRoots true the
      /// inputs are treated as roots.
      /// </summary>
      void RequestAliasesFor(System.Collections.Generic.IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback);
   }

   public delegate void SymbolNameEventHandler(SymbolName source);

   public delegate void SymbolResolved( string symbolName, StatusSource status);

   public interface SymbolSearchFacet
   {
      /// <summary>
      /// searchType selects the kind of search as a single character; hideSessions excludes session
      /// variants from the hits.
      /// </summary>
      LiveSymbolSearch GetSymbolSearchFor(char searchType, string query, bool hideSessions);

      string[] GetAdditionalSearchDesignators();

      AdditionalSearch GetAdditionalSearch(string designator);
   }

   public interface SystemManagementFacet
   {
      /// <summary>
      /// Changes client's hibernation state on the server.
      /// </summary>
      /// <param name="allow">Allow hibernation in client or override allowed state to make it impossible to hibernate.</param>
      /// <param name="execute">Execute hibernation. If allowed by prior state, client will be put in hibernation. Hibernation completes as soon as it's idle.</param>
      void SetHibernationState(bool allow, bool execute);

      /// <summary>
      /// Gets hibernation state. 
      /// </summary>
      /// <returns><c>true</c> if hibernation is allowed by last server acknowledgement.</returns>
      bool GetHibernationState();
   }

   public delegate void TimeDisplayChanged();

   public interface TimeZoneOffset : DalleZo.Utility.RefCounted, StatusSource
   {
      /// <summary>
      /// The offset depends on t, so daylight-saving changes give different values for different
      /// dates.
      /// </summary>
      TimeSpan GetOffsetFromUTC( DateTime t);

      event TimeZoneOffsetChanged TimeZoneOffsetChanged;

      bool IsSnapshot { get; set;}

      void Refresh();
   }

   public delegate void TimeZoneOffsetChanged( TimeZoneOffset timeZoneOffset );

   /// <summary>
   /// Modes of display of a price value
   /// 
   /// Classic - +- for fractions in Lots, '.0' included in integer prices, used in Price Form
   /// Pretty - Unicode ½+ and Truncated. Will display string "1.62½" as truncated with raw value truncated
   /// Decimal - Exact decimal. String "1.62½" becomes "1.46875"
   /// </summary>
   public enum ValueDisplayFormat
   {
      /// <summary>
      /// Values are persisted; keep Classic at 0 as the default display mode.
      /// </summary>
      Classic = 0,
      Pretty = 1, //also known as Truncated
      Decimal = 2 //also known as Exact
   };
}
