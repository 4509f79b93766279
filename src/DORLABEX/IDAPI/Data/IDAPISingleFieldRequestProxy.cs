/*
 * Stands in as a request for one identifier and field before the real IDAPIRequest is available.
 * It starts as Downloading. SetUnderlyingRequest attaches the real request, subscribes to its
 * status changes and copies its status whenever it changes. Reads go to the underlying request
 * once attached and return undefined or null before then.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche;

namespace DORLABEX.IDAPI.Data {

  public class IDAPISingleFieldRequestProxy : RefCountedStatusSource, Interfaces.IIDAPIRequest {

    public IDAPISingleFieldRequestProxy (String identifier, Interfaces.IIDAPIField field) : 
    base (StatusCode.Downloading, new SimpleStatusDescription ("Downloading")) {

      myIdentifier = identifier;
      myField = field;
    }

    public void SetUnderlyingRequest (IDAPIRequest request) {
      myRequest = request;
      myRequest.StatusChangedEvent += OnRequest_StatusChangedEvent;

      // If the underlying request has already moved on, its status is copied through
      // SetStatusAsync so the proxy's own status catches up.
      if (StatusCode != myRequest.StatusCode)
        SetStatusAsync (myRequest.StatusCode, myRequest.StatusDescription);
    }

    private void OnRequest_StatusChangedEvent (StatusSource source) {
      // Ignores notifications from any source other than the attached request.
      if (myRequest != source)
        return;

      SetStatus (myRequest.StatusCode, myRequest.StatusDescription);
    }

    protected override void dispose () {
      myRequest = null;
    }

    /// <summary>
    /// Before attachment it returns the undefined value for the proxy's own field type. After
    /// attachment the caller's identifier and field pass straight through.
    /// </summary>
    public object ReadField (string identifier, Interfaces.IIDAPIField field) {
      if (myRequest == null)
        return DalleZo.Avalanche.Value.GetUndefinedFor (myField.FieldType);

      return myRequest.ReadField (identifier, field);
    }

    public Dictionary<Interfaces.IIDAPIField, object> GetValues (string identifier) {
      if (myRequest == null)
        return null;

      return myRequest.GetValues (identifier);
    }

    private string myIdentifier;
    private Interfaces.IIDAPIField myField;

    private IDAPIRequest myRequest;
  }
}
