/*
 * Presents one symbol's data from a connector's data source as a record. Each instance holds a
 * live request for three fixed fields and copies that request's status as its own. A static table,
 * built once, maps every known field to a general record field and back, so reads and change
 * notices can translate between the two. When the request reaches Ok, the fields it returned are
 * announced, and the description is served from the issuer's primary name. Refresh and disposal
 * release the current request, and losing the connection releases it and marks the record as
 * disconnected.
 */
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Providers.KitProvider
{
  public class IDAPIRecord : RefCountedStatusSource, Record
  {
    /// <summary>
    /// Filled once by the static constructor and shared by every instance; each record field takes
    /// both its name and label from the source field's name.
    /// </summary>
    private static Dictionary<RecordField, IIDAPIField> ourFieldToIDAPIField = new Dictionary<RecordField, IIDAPIField>();
    private static Dictionary<IIDAPIField, RecordField> ourIDAPIFieldToField = new Dictionary<IIDAPIField, RecordField>();
    private static IIDAPIField ourPrimaryNameField = null;
    private string mySymbol;
    private IIDAPIConnector myConnector;
    private bool myAmISnapshot;

    static IDAPIRecord()
    {
      foreach (IIDAPIField field in IDAPIFields.AllFields)
      {
        RecordField generalField = new RecordField(field.Name, field.Name, field.FieldType);
        ourFieldToIDAPIField[generalField] = field;
        ourIDAPIFieldToField[field] = generalField;
      }

      // Looked up by name and used again to answer reads of the standard description field.
      ourPrimaryNameField = IDAPIFields.GetFieldByName("Primary Name (Issuer)");

    }

    private HashSet<IIDAPIField> myRequestedFields = new HashSet<IIDAPIField>();
    

    private IIDAPIRequest myRequest;


    /// <summary>
    /// Starts as Downloading, then takes the request's current status; a null connector or a null
    /// request leaves the record in Error with a disconnected description.
    /// </summary>
    public IDAPIRecord(IIDAPIConnector connector, string symbol, bool isSnapshot) : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
    {
      myConnector = connector;
      mySymbol = symbol;
      myAmISnapshot = isSnapshot;
      myRequest = connector?.GetDataSource().GetDataFor(new string[] { symbol }, new IIDAPIField[] { IDAPIFields.GetFieldByName("Asset Type"), IDAPIFields.GetFieldByName("Primary Name (Issuer)"), IDAPIFields.GetFieldByName("Evaluation Snap") }, false);
      if (myRequest == null)
      {
        SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
      }
      else
      {
        SetStatus(myRequest.StatusCode, myRequest.StatusDescription);
        myRequest.StatusChangedEvent += onRequest_StatusChanged;
      }
    }

    /// <summary>
    /// On reconnect a new request is made and status is set asynchronously; on disconnect an
    /// existing request is released and the record turns to Error, while a disconnect with no
    /// request leaves the status as it is.
    /// </summary>
    public void ConnectorStatusChanged(bool isConnected)
    {
      if (isConnected)
      {
        myRequest = myConnector?.GetDataSource().GetDataFor(new string[] { mySymbol }, new IIDAPIField[] { IDAPIFields.GetFieldByName("Asset Type"), IDAPIFields.GetFieldByName("Primary Name (Issuer)"), IDAPIFields.GetFieldByName("Evaluation Snap") }, false);
        if (myRequest == null)
        {
          SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
        }
        else
        {
          SetStatusAsync(myRequest.StatusCode, myRequest.StatusDescription);
          myRequest.StatusChangedEvent += onRequest_StatusChanged;
        }
      }
      else if (myRequest != null)
      {
        disposeRequest();
        SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
      }
    }

    /// <summary>
    /// A Downloading status is not copied, so the record keeps its previous status while the
    /// request downloads again; values are read only once the request is Ok.
    /// </summary>
    private void onRequest_StatusChanged(StatusSource source)
    {
      if (myRequest.StatusCode != StatusCode.Downloading)
      {
        SetStatus(myRequest.StatusCode, myRequest.StatusDescription);
      }

      if (myRequest.StatusCode == StatusCode.Ok)
      {
        Dictionary<IIDAPIField, object> values = myRequest.GetValues(mySymbol);

        if (values != null && values.Count > 0)
        {
          List<RecordField> changedFields = new List<RecordField>();

          // Fields missing from the map are dropped from the notice rather than causing an error.
          foreach (IIDAPIField field in values.Keys)
          {
            if (ourIDAPIFieldToField.ContainsKey(field))
            {
              changedFields.Add(ourIDAPIFieldToField[field]);
            }
          }

          // The description is derived from the primary name, so it is reported as changed
          // whenever that name arrives.
          if (values.ContainsKey(ourPrimaryNameField))
          {
            changedFields.Add(StandardRecordFields.DESCRIPTION);
          }

          FieldsChangedEvent?.Invoke(this, changedFields.ToArray());
        }
      }
    }

    public static RecordField[] GetRecordFields()
    {
      return ourFieldToIDAPIField.Keys.ToArray();
    }

    /// <summary>
    /// Always true; readiness is reported through the status instead.
    /// </summary>
    public bool Initialized
    {
      get { return true; }
    }

    /// <summary>
    /// Stored and returned only; the request is built the same way either way.
    /// </summary>
    public bool IsSnapshot
    {
      get { return myAmISnapshot; }
      set { myAmISnapshot = value; }
    }

    public event FieldsChangedDelegate FieldsChangedEvent;

    public RecordField[] GetFields()
    {
      return ourFieldToIDAPIField.Keys.ToArray();
    }

    public object ReadField(RecordField field)
    {
      // Any state other than Ok, or a field not in the map other than the description, yields the
      // undefined value for the field's type.
      if (myRequest == null || myRequest.StatusCode != StatusCode.Ok || (!ourFieldToIDAPIField.ContainsKey(field) && (object)field != (object)StandardRecordFields.DESCRIPTION))
      {
        return Value.GetUndefinedFor(field.FieldType);
      }
      // Reference comparison, so only the exact standard description instance is redirected to the
      // primary name field.
      if ((object)field == (object)StandardRecordFields.DESCRIPTION)
      {
        return myRequest.ReadField(mySymbol, ourPrimaryNameField);
      }
      else
      {
        return myRequest.ReadField(mySymbol, ourFieldToIDAPIField[field]);
      }
    }

    /// <summary>
    /// The old request is released first so its handler stops firing and its reference count is
    /// dropped before a new one replaces it.
    /// </summary>
    public void Refresh()
    {
      disposeRequest();
      myRequest = myConnector?.GetDataSource().GetDataFor(new string[] { mySymbol }, new IIDAPIField[] { IDAPIFields.GetFieldByName("Asset Type"), IDAPIFields.GetFieldByName("Primary Name (Issuer)"), IDAPIFields.GetFieldByName("Evaluation Snap") }, false);
      if (myRequest == null)
      {
        SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
      }
      else
      {
        SetStatus(myRequest.StatusCode, myRequest.StatusDescription);
        myRequest.StatusChangedEvent += onRequest_StatusChanged;
      }
    }



    /// <summary>
    /// Also removes this record from the shared facets instance after releasing its request.
    /// </summary>
    protected override void dispose()
    {
      disposeRequest();
      IDAPIFacets.Instance.RemoveRecord(this);
    }

    /// <summary>
    /// Unsubscribing before the decrement keeps late status changes from reaching this record;
    /// clearing the field makes repeat calls do nothing.
    /// </summary>
    private void disposeRequest()
    {
      if (myRequest != null)
      {
        myRequest.StatusChangedEvent -= onRequest_StatusChanged;
        myRequest.DecrementRefCount();
        myRequest = null;
      }
    }
  }
}
