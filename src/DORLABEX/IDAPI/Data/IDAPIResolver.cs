/*
 * Resolves one symbol into descriptive data. The constructor asks the data source for a request
 * covering a fixed set of fields and listens for its status changes. Once the request leaves
 * Downloading, the handler builds an IDAPIResolverData, which is marked as not an IDAPI symbol on
 * any failure. It hands that data to the data source at once, then posts a deferred step. That
 * step releases the request and raises StatusChangedEvent. From the moment the data exists,
 * StatusCode reports Ok, even when the symbol did not resolve.
 */
using System;
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;

namespace DORLABEX.IDAPI.Data {
  public class IDAPIResolver : Interfaces.IIDAPIResolver {

    /// <summary>
    /// Field lookups by name run once for the type and are shared by every resolver instance.
    /// </summary>
    static IDAPIResolver () {
      ourAssetTypeField = IDAPIFields.GetFieldByName ("Asset Type");
      ourAssetTypeCodeField = IDAPIFields.GetFieldByName ("Asset Type Code");
      ourPrimaryNameField = IDAPIFields.GetFieldByName ("Primary Name (Issuer)");
      ourEvaluationSnapField = IDAPIFields.GetFieldByName ("Historic Evaluation Snap");
      ourIssueDateField = IDAPIFields.GetFieldByName ("Issue Date");
      ourAccrualDateField = IDAPIFields.GetFieldByName ("Accrual Date");
      ourSettlementDateField = IDAPIFields.GetFieldByName ("First Settlement Date");
      ourSaleDateField = IDAPIFields.GetFieldByName ("Sale/Prospectus Date");
      
      ourPrimarySedolField = IDAPIFields.GetFieldByName ("Primary SEDOL");
      ourCountryOfQuotationISOField = IDAPIFields.GetFieldByName ("Country of Quotation ISO");

      var list = new List<IIDAPIField> {ourAssetTypeField, ourAssetTypeCodeField, ourPrimaryNameField, ourEvaluationSnapField, ourIssueDateField, ourAccrualDateField, ourSettlementDateField, ourSaleDateField};
      // The SEDOL and country fields are optional. They are requested only if the lookup found
      // them, and they are read only under the same null checks.
      if (ourPrimarySedolField != null) 
        list.Add (ourPrimarySedolField);
      if (ourCountryOfQuotationISOField != null)
        list.Add (ourCountryOfQuotationISOField);

      ourFieldsToRequest = list.ToArray ();
    }

    public IDAPIResolver (IDAPIDataSource dataSource, String symbol) {
      myDataSource = dataSource;
      mySymbol = symbol;

      myRequest = myDataSource.GetResolverDataFor (symbol, ourFieldsToRequest);
      // The handler completes resolution only once, because disposeRequest later drops the request
      // reference.
      myRequest.StatusChangedEvent += onRequest_StatusChanged;
    }

    private void onRequest_StatusChanged (StatusSource source) {
      // Intermediate Downloading notifications are ignored. Any other status, Ok or not, finishes
      // resolution.
      if (myRequest.StatusCode == StatusCode.Downloading)
        return;

      if (myRequest.StatusCode == StatusCode.Ok) {

        var rqV = myRequest.GetValues (mySymbol);
        // A symbol counts as resolved only if the reply holds a non-null Asset Type for it.
        if (rqV != null && rqV.ContainsKey (ourAssetTypeField) && rqV[ourAssetTypeField] != null) {

          var issueDate = (DateTime) myRequest.ReadField (mySymbol, ourIssueDateField);
          var accrualDate = (DateTime) myRequest.ReadField (mySymbol, ourAccrualDateField);
          var settlementDate = (DateTime) myRequest.ReadField (mySymbol, ourSettlementDateField);
          var saleDate = (DateTime) myRequest.ReadField (mySymbol, ourSaleDateField);
          // Picks the earliest of four dates, treating DateTime.MinValue as absent, and steps back
          // one day. For issue day 10, accrual day 3, settlement absent and sale day 5 of the same
          // month, minDate is day 3 and the result is day 2.
          var minDate = DateTime.MaxValue;

          if (issueDate != DateTime.MinValue) minDate = issueDate;
          if (accrualDate != DateTime.MinValue && accrualDate < minDate) minDate = accrualDate;
          if (settlementDate != DateTime.MinValue && settlementDate < minDate) minDate = settlementDate;
          if (saleDate != DateTime.MinValue && saleDate < minDate) minDate = saleDate;

          // If no date was present, minDate is still MaxValue and becomes MinValue.
          if (minDate != DateTime.MinValue && minDate != DateTime.MaxValue) 
            minDate -= TimeSpan.FromDays (1);
          else
            minDate = DateTime.MinValue;

          // The Asset Type Code arrives as a string and is parsed, so a missing or non-numeric
          // code makes Int32.Parse throw.
          myResolverData = new IDAPIResolverData (true, myRequest.ReadField (mySymbol, ourAssetTypeField) as string, Int32.Parse ((myRequest.ReadField (mySymbol, ourAssetTypeCodeField) as string)), myRequest.ReadField (mySymbol, ourPrimaryNameField) as string, myRequest.ReadField (mySymbol, ourEvaluationSnapField) as string, minDate,
                                                  ourPrimarySedolField != null ? myRequest.ReadField (mySymbol, ourPrimarySedolField) as string : null,
                                                  ourCountryOfQuotationISOField != null ? myRequest.ReadField (mySymbol, ourCountryOfQuotationISOField) as string : null);
        }
        else
          myResolverData = new IDAPIResolverData (false, null, Int32.MinValue, null, null, DateTime.MinValue, null, null);
      }
      else
        myResolverData = new IDAPIResolverData (false, null, Int32.MinValue, null, null, DateTime.MinValue, null, null);

      // The data source receives the result synchronously, before the deferred step runs.
      myDataSource.SymbolResolved (mySymbol, myResolverData);
      // Releasing the request and raising the event are queued, so they run later from the message
      // queue rather than inside the request's own status notification.
      MessageQueuePoster.Post (new Action (symbolResolved));
    }

    private void symbolResolved () {
      disposeRequest ();
      StatusChangedEvent?.Invoke (this);
    }

    /// <summary>
    /// Decrements the request's ref count and clears the reference, so a second call does nothing.
    /// </summary>
    private void disposeRequest () {
      if (myRequest != null) {
        myRequest.DecrementRefCount ();
        myRequest = null;
      }
    }

    #region IStatusSource implementation
    public Interfaces.IIDAPIResolverData IDAPIResolverData => myResolverData;
    /// <summary>
    /// Reports Ok once resolver data exists, otherwise the request's status, and Error if neither
    /// is present.
    /// </summary>
    public StatusCode StatusCode => myResolverData != null ? StatusCode.Ok : myRequest?.StatusCode ?? StatusCode.Error;
    public StatusDescription StatusDescription => myResolverData != null ? new SimpleStatusDescription ("OK") : myRequest?.StatusDescription ?? new SimpleStatusDescription ("Error");
    public event DalleZo.Avalanche.StatusChanged StatusChangedEvent;
    #endregion

    private IDAPIDataSource myDataSource;
    private String mySymbol;
    private Interfaces.IIDAPIRequest myRequest;

    private IDAPIResolverData myResolverData;

    private static IIDAPIField [] ourFieldsToRequest;
    private static IIDAPIField ourAssetTypeField, ourAssetTypeCodeField, ourPrimaryNameField, ourEvaluationSnapField, ourIssueDateField, ourAccrualDateField, ourSettlementDateField, ourSaleDateField;

    private static IIDAPIField ourPrimarySedolField;
    private static IIDAPIField ourCountryOfQuotationISOField;
  }

  /// <summary>
  /// Immutable result of a resolution. The failure form carries false, null strings, Int32.MinValue
  /// and DateTime.MinValue.
  /// </summary>
  public class IDAPIResolverData : Interfaces.IIDAPIResolverData {

    public IDAPIResolverData (bool isIDAPISymbol, String assetType, Int32 assetTypeCode, String description, String evaluationSnap, DateTime dataStartDate, 
      string primarySedol, string countryOfQuotationISO) {
      IsIDAPISymbol = isIDAPISymbol;
      AssetType = assetType;
      AssetTypeCode = assetTypeCode;
      Description = description;
      EvaluationSnap = evaluationSnap;
      DataStartDate = dataStartDate;
      PrimarySEDOL = primarySedol;
      CountryOfQuotationISO = countryOfQuotationISO;

      // True only for asset type codes in the fixed set. Int32.MinValue from a failed resolution
      // gives false.
      HasTimeSeriesFields = ourAssetTypesWithTimeSeriesFields.Contains (assetTypeCode);
    }

    public bool IsIDAPISymbol { get; private set; }
    public bool HasTimeSeriesFields { get; private set; }
    public String AssetType { get; private set; }
    public Int32 AssetTypeCode { get; private set; }
    public String Description { get; private set; }
    public String EvaluationSnap { get; private set; }
    public DateTime DataStartDate { get; private set; }
    public string PrimarySEDOL { get; private set; }
    public string CountryOfQuotationISO { get; private set; }

    private static HashSet<int> ourAssetTypesWithTimeSeriesFields = new HashSet<int> { 1, 2, 3, 4, 5, 6, 8, 17, 18, 19 };

  }
}
