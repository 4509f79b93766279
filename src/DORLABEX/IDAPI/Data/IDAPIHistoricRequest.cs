/*
 * Builds a historic time-series request for a set of identifiers and fields over a date range. The
 * status starts as Downloading. The constructor normalises and classifies the identifiers, then
 * posts them with OnReply as the callback, but only while the connection is Connected. OnReply
 * stores the per-identifier rows and sets the status to Error or Ok. Results are read through
 * GetValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using CommonUtility;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data {

  public class IDAPIHistoricRequest : RefCountedStatusSource, IIDAPIHistoricRequest {

    public IDAPIHistoricRequest (IDAPIConnection connection, IEnumerable<string> identifiers, IEnumerable<IIDAPIField> fields, DateTime startDate, DateTime endDate, EHistoricDataRequestType rqType) : 
    base (DalleZo.Avalanche.StatusCode.Downloading, new SimpleStatusDescription ("Downloading")) {
      // Each id is trimmed and upper-cased and then classified. Ids whose type comes out as
      // "Unknown" are removed, so they are never sent.
      myIdentifiers = identifiers.Where (x => !string.IsNullOrWhiteSpace (x)).Select (x => x.Trim ().ToUpperInvariant ()).Select (x => new Identifier (x, IDAPIIdentifierTypeCalculator.CheckIdentifierType (x).ToString ())).Where (x => x.identifier.securityIdentifierType != "Unknown").ToArray ();

      myFields = fields.ToArray ();

      myStartDate = startDate;
      myEndDate = endDate;
      myRequestType = rqType;

      myConnection = connection;

      if (myConnection.ConnectionStatus != EConnectionStatus.Connected)
        return;

      myConnection.PostHistoricRequest (myIdentifiers, myFields, myStartDate, myEndDate, rqType, OnReply);
    }

    private void OnReply (Dictionary<string, List <Dictionary <IIDAPIField, object>>> values, string errMsg) {

      // The map is stored even when an error follows, so partial data stays reachable.
      myValues = values;

      if (!string.IsNullOrWhiteSpace (errMsg)) {
        SetStatus (DalleZo.Avalanche.StatusCode.Error, new SimpleStatusDescription (errMsg));
        return;
      }

      SetStatus (DalleZo.Avalanche.StatusCode.Ok, new SimpleStatusDescription ("OK"));
    }

    #region IIDAPIHistoricRequest implementation
    public object ReadField (DateTime forWhen, string identifier, IIDAPIField field, IIDAPIField timeRef) {
      return DalleZo.Avalanche.Value.GetUndefinedFor (field.FieldType);
    }
    #endregion

    protected override void dispose () {}

    /// <summary>
    /// Returns null until a reply has arrived, and also for identifiers absent from it. Otherwise
    /// it returns one dictionary per row.
    /// </summary>
    public List<Dictionary<IIDAPIField, object>> GetValues (string identifier) {
      if (myValues == null || !myValues.ContainsKey (identifier))
        return null;

      return myValues[identifier];
    }

    private Identifier [] myIdentifiers;
    private IIDAPIField [] myFields;
    private DateTime myStartDate, myEndDate;
    private EHistoricDataRequestType myRequestType;
    private Dictionary<string, List<Dictionary<IIDAPIField, object>>> myValues;

    private IDAPIConnection myConnection;
  }
}
