/*
 * Requests snapshot field values for a set of identifiers and keeps the reply as one field
 * dictionary per identifier. The constructor normalises and filters the identifiers, then posts
 * them with OnReply as the callback if the connection is Connected. On a reply without an error,
 * OnReply logs a usage entry unless counting is prevented, then sets the status to Ok. On an error
 * it sets the status to Error and logs nothing. ReadField and GetValues serve lookups afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using CommonUtility;
using DORLABEX.IDAPI.Interfaces;
using DradaVo.UsageTracking;
using DradaVo.UsageTracking.Data;

namespace DORLABEX.IDAPI.Data {

  public class IDAPIRequest : RefCountedStatusSource, IIDAPIRequest {

    public IDAPIRequest (IDAPIConnection connection, IEnumerable<string> identifiers, IEnumerable<IIDAPIField> fields, bool preventCounting, IIDAPIDataSource dataSource) : 
    base (DalleZo.Avalanche.StatusCode.Downloading, new SimpleStatusDescription ("Downloading")) {

      // Keeps the caller's identifiers unchanged, including blank or unclassifiable ones, because
      // the usage log reports what was asked for rather than what was sent.
      myRequestedIdentifiers = identifiers.ToList ();

      // Same normalisation as the other requests: ids are trimmed, upper-cased and classified, and
      // any whose type is "Unknown" are excluded from the post.
      myIdentifiers = identifiers.Where (x => !string.IsNullOrWhiteSpace (x)).Select (x => x.Trim ().ToUpperInvariant ()).Select (x => new Identifier (x, IDAPIIdentifierTypeCalculator.CheckIdentifierType (x).ToString ())).Where (x => x.identifier.securityIdentifierType != "Unknown").ToArray ();
      
      myFields = fields.ToArray ();

      myConnection = connection;
      myPreventCounting = preventCounting;

      myDataSource = dataSource;

      if (myConnection.ConnectionStatus != EConnectionStatus.Connected)
        return;

      // The preventCounting flag is passed through to the connection and is also kept locally to
      // decide usage logging in OnReply.
      myConnection.PostRequest (myIdentifiers, myFields, preventCounting, OnReply);
    }

    private void OnReply (Dictionary<string, Dictionary<IIDAPIField, object>> values, string errMsg) {

      myValues = values;

      if (!string.IsNullOrWhiteSpace (errMsg)) {
        SetStatus (DalleZo.Avalanche.StatusCode.Error, new SimpleStatusDescription (errMsg));
        return;
      }

      if (!myPreventCounting) {
        var assetTypeField = IDAPIFields.GetFieldByName ("Asset Type Code");

        var assetTypeCodes = new List<string> ();
        // Builds one "id::code" entry per requested id. If the reply has the id with Asset Type
        // Code 5, the entry is "ABC::5". If the reply lacks it but the data source has resolved
        // the id, the resolver's code is used. Otherwise the entry is "ABC::".
        foreach (var iden in myRequestedIdentifiers) {
          if (values.ContainsKey (iden))
            assetTypeCodes.Add (iden + "::" + (values[iden].ContainsKey (assetTypeField) ? values[iden][assetTypeField]?.ToString () : ""));
          else if (myDataSource.IsIDAPISymbolResolved (iden))
            assetTypeCodes.Add (iden + "::" + myDataSource.GetResolverDataFor (iden).AssetTypeCode.ToString ());
          else
            assetTypeCodes.Add (iden + "::");
        }

        // Any failure while logging is swallowed, so the status still moves to Ok.
        try {

          // Each field is recorded as "TreePath|Name".
          DataCollector.Instance.AddLogEntry (
            new WeldeFenTrackingEntry (
              symbols: assetTypeCodes.ToList <string> (),
              method: "GetPRDData",
              isSnapshot: true,
              fields: myFields.Select (fld => fld.TreePath + "|" + fld.Name).ToList <string> ()
            )
          );
        } catch (Exception) { }
      }

      SetStatus (DalleZo.Avalanche.StatusCode.Ok, new SimpleStatusDescription ("OK"));
    }

    #region IRequest implementation
    /// <summary>
    /// Returns the field type's undefined value when there is no reply, the identifier is absent,
    /// the field is absent or the stored value is null.
    /// </summary>
    public object ReadField (string identifier, IIDAPIField field) {

      if (myValues == null || !myValues.ContainsKey (identifier))
        return DalleZo.Avalanche.Value.GetUndefinedFor (field.FieldType);

      if (myValues[identifier].ContainsKey (field) && myValues[identifier][field] != null)
        return myValues[identifier][field];

      return DalleZo.Avalanche.Value.GetUndefinedFor (field.FieldType);
    }
    #endregion

    public Dictionary<IIDAPIField, object> GetValues (string identifier) {
      // Returns null before a reply arrives or for an unknown identifier.
      if (myValues == null || !myValues.ContainsKey (identifier))
        return null;

      return myValues[identifier];
    }

    protected override void dispose () {}

    private List<string> myRequestedIdentifiers;
    private Identifier [] myIdentifiers;
    private IIDAPIField [] myFields;
    private bool myPreventCounting;
    private IIDAPIDataSource myDataSource;
    private Dictionary<string, Dictionary<IIDAPIField, object>> myValues;

    private IDAPIConnection myConnection;
  }
}
