/*
 * Builds a bond-curve data request from curve ids, fields and a date range, and stores the reply
 * for lookup by curve. The base status starts as Downloading. The constructor posts the request
 * only while the connection is Connected, passing OnReply as the callback. OnReply stores the
 * per-curve rows and header values, then sets the status to Error or Ok. Callers should wait for
 * Ok before reading through GetValues or ReadHeaderField.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using CommonUtility;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche;

namespace DORLABEX.IDAPI.Data {

  public class IDAPIBondCurveRequest : RefCountedStatusSource, IIDAPIBondCurveRequest {

    public IDAPIBondCurveRequest (IDAPIConnection connection, IEnumerable <string> curveIds, IEnumerable<IIDAPIField> fields, DateTime startDate, DateTime endDate, ECurveDataRequestType rqType) : 
    base (DalleZo.Avalanche.StatusCode.Downloading, new SimpleStatusDescription ("Downloading")) {
      // Blank ids are dropped and the rest are trimmed and upper-cased, so " abc " becomes "ABC".
      // Every id gets the same fixed type string, and none is classified or filtered.
      myIdentifiers = curveIds.Where (x => !string.IsNullOrWhiteSpace (x)).Select (x => new Identifier (x.Trim ().ToUpperInvariant (), "CURVEPLACEHOLDER")).ToArray ();
      // A null field sequence is passed to the connection as null.
      myFields = fields != null ? fields.ToArray () : null;

      myStartDate = startDate;
      myEndDate = endDate;
      myCurveRqType = rqType;

      myConnection = connection;

      // When not connected, nothing is posted and no callback is registered, so both value maps
      // stay null.
      if (myConnection.ConnectionStatus != EConnectionStatus.Connected)
        return;

      myConnection.PostBondCurveRequest (myIdentifiers, myFields, myStartDate, myEndDate, myCurveRqType, OnReply);
    }

    /// <summary>
    /// Hides the inherited Count with a constant 0.
    /// </summary>
    public new int Count => 0;

    private void OnReply (Dictionary<string, List<Dictionary<IIDAPIField, object>>> values, Dictionary<string, Dictionary <IIDAPIField, object>> hdrValues, string errMsg) {

      // The maps are stored before the error check, so whatever arrived with an error message can
      // still be read.
      myValues = values;
      myHeaderValues = hdrValues;

      if (!string.IsNullOrWhiteSpace (errMsg)) {
        SetStatus (DalleZo.Avalanche.StatusCode.Error, new SimpleStatusDescription (errMsg));
        return;
      }

      SetStatus (DalleZo.Avalanche.StatusCode.Ok, new SimpleStatusDescription ("OK"));
    }

    public object ReadHeaderField (string curve, IIDAPIField field) {
      // A field missing from a curve's header yields the undefined value for that field's type.
      if (myHeaderValues[curve].ContainsKey (field))
        return myHeaderValues[curve][field];

      return DalleZo.Avalanche.Value.GetUndefinedFor (field.FieldType);
    }

    protected override void dispose() { }

    public List <Dictionary <IIDAPIField, object>> GetValues (string curve) {
      // Returns null for an unknown curve. Each list entry is one row of field values.
      if (!myValues.ContainsKey (curve))
        return null;

      return myValues[curve];
    }

    private Identifier[] myIdentifiers;
    private IIDAPIField[] myFields;
    private DateTime myStartDate, myEndDate;
    private ECurveDataRequestType myCurveRqType;
    private Dictionary<string, List<Dictionary<IIDAPIField, object>>> myValues;
    private Dictionary<string, Dictionary <IIDAPIField, object>> myHeaderValues;

    private IDAPIConnection myConnection;
  }
}
