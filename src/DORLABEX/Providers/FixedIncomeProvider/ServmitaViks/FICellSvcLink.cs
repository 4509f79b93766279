/*
 * Fills one spreadsheet cell with the value of a named reference field for one identifier. The
 * constructor records the cell's position for workbook, sheet and selection refreshes, then
 * registers as a provider listener. On connect the field is resolved by name and a single-value
 * request is issued. Its status change calls setValue, which sends one reply and sets myReplySent.
 * Refresh and disconnect dispose the request, clear the cell and reset the flag; Refresh then
 * requests again.
 */
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.FixedIncome;
using DORLABEX.Base.ProviderKit;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using RenviRio;
using DalleZo.Avalanche;
using DalleZo.Utility;
using System;
using XL.Common;
using DORLABEX.Providers.FixedIncomeProvider;

namespace DORLABEX.Providers.FixedIncomeProvider.ServmitaViks {
  public class FICellSvcLink : FixedIncomeCellSvcLinkBase, APIListener, ICoreXLRefreshTarget {    
    public FICellSvcLink(NodeSvcLink link)
        : base(link) {
      initXLPosition();
      IDAPIProvider.Instance.AddListener(this);
    }

    public void APINotEntitled() {
      var identifier =
          RqView.Identifier.Value;
      // Goes through setValue so the not-entitled text is not sent after a reply has already gone
      // out.
      setValue(notEntitled: true);
    }
    public void APIConnected() {
      IDAPIDataSource idapiDataSource =
          IDAPIProvider.Instance.DataSource;
      if (idapiDataSource.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) {
        return;
      }

      string identifier = RqView.Identifier.Value;
      string fieldName = RqView.Field.Value;
      // With no identifier or no field, the reply is flushed as built, and no request is made.
      if (string.IsNullOrEmpty(identifier) || string.IsNullOrEmpty(fieldName)) {
        FlushReply();
        return;
      }

      myField = null;
      myField = idapiDataSource.GetFieldForName(fieldName);
      if (myField == null) {
        // An unknown field ends here with no request, so no status event will follow.
        SetError("Field " + fieldName + " not found");
        return;
      }
      myIdentifier = identifier;
      myRequest = idapiDataSource.GetDataForSingle(myIdentifier, myField);
      myRequest.StatusChangedEvent += OnRequest_StatusChangedEvent;
    }

    private void OnRequest_StatusChangedEvent(StatusSource source) {
      if (!myReplySent) {
        try {

          // A failed request sends its status description as the cell value instead of reading
          // fields.
          if(source.StatusCode == StatusCode.Error)
          {
            setValue(errorMessage: source.StatusDescription.ToString());
          }
          else
          {
            setValue();
          }
        } catch (Exception e) {
          // setValue sets myReplySent before it builds the reply. After an exception, later status
          // changes are therefore ignored until Refresh or disconnect resets the flag.
          log.warn("setValue exception: " + e);
        }
      }
    }

    private static object ConvertToValue(string[] strArray) {
      // For example, {"A", "B"} becomes "A\r\nB".
      return string.Join("\r\n", strArray);
    }
    private void setValue(bool notEntitled = false, string errorMessage = null) {
      if (myReplySent) {
        return;
      }
      // Set first so that notEntitled, error and value paths all reply at most once.
      myReplySent = true;
      if (notEntitled) {
        ReplyBuilder.Set("Not Entitled for Reference Data");
      }
      else if (errorMessage != null) {
        ReplyBuilder.Set(errorMessage);
      }
      else {
        // A provider error code sends the provider's error message instead of the value, unless
        // that message mentions "priceMasterStartDate". In that case the field is read normally. A
        // message that is not a string leaves the reply unset before flushing.
        if (!string.IsNullOrEmpty(myRequest.ReadField(myIdentifier, IDAPIFields.ErrorCode)?.ToString()) &&
            !((myRequest.ReadField(myIdentifier, IDAPIFields.ErrorMessage)?.ToString() ?? "")
                .Contains("priceMasterStartDate"))) {
          if (myRequest.ReadField(myIdentifier, IDAPIFields.ErrorMessage) is string readField) {
            ReplyBuilder.Set(readField);
          }
          FlushReply();
          return;
        }
        var readFieldResult = myRequest.ReadField(myIdentifier, myField);
        // Undefined sentinel values become null, so the cell receives null rather than the
        // sentinel.
        readFieldResult = NullIfInvalid(readFieldResult);
        if (readFieldResult != null) {
          if (readFieldResult is DateTime) {
            // Plain DateTime fields are sent as a CU.Date with the time dropped. Nullable DateTime
            // fields keep their time and are only marked as local. This matches the types
            // FIFieldListSvcLink reports for these fields.
            if (myField.FieldType == typeof(DateTime)) {
              readFieldResult = new CU.Date(((DateTime)readFieldResult).Date);
            }
            else if (myField.FieldType == typeof(DateTime?)) {
              readFieldResult = DateTime.SpecifyKind((DateTime)readFieldResult, DateTimeKind.Local);
            }
          }
          else if (readFieldResult is string[] strArray) {
            readFieldResult = ConvertToValue(strArray);
          }
        }
        ReplyBuilder.Set(readFieldResult);
      }
      FlushReply();
    }

    public ICoreXLPosition Position {
      get { return myXLPosition; }
    }
    public bool OnRefreshWorkbook(ICoreXLBlock selection) {
      // Each refresh handler returns true only when this cell lies inside the refreshed book,
      // sheet or selection, and only then re-requests.
      if (!myXLPosition.IsInBook(selection)) {
        return false;
      }
      Refresh();
      return true;
    }
    public bool OnRefreshWorksheet(ICoreXLBlock selection) {
      if (!myXLPosition.IsInSheet(selection)) {
        return false;
      }
      Refresh();
      return true;
    }
    public bool OnRefreshSelection(ICoreXLMultiBlock selection) {
      if (!myXLPosition.IsInMultiBlock(selection)) {
        return false;
      }
      Refresh();
      return true;
    }
    private void initXLPosition() {
      string cellSource = RqView.XLSrcCell.ToString();
      // The position comes from the request's source-cell text and is fixed for the link's
      // lifetime.
      myXLPosition = new XLEasyCell(cellSource);
      NodeSvcLinkManager.Instance.AddXLRefreshTarget(this);
    }
    private void deinitXLPosition() {
      NodeSvcLinkManager.Instance.RemoveXLRefreshTarget(this);
    }

    private void DisposeRequest() {
      if (myRequest == null)
        return;
      myRequest.StatusChangedEvent -= OnRequest_StatusChangedEvent;
      myRequest.DecrementRefCount();
      myRequest = null;
    }

    public override void Release() {
      deinitXLPosition();
      DisposeRequest();
      IDAPIProvider.Instance.RemoveListener(this);
      base.Release();
    }
    public override void Refresh() {
      // The old request is disposed first so its late status changes cannot reach this link. The
      // cell is then cleared with null before the new request is made.
      DisposeRequest();
      myReplySent = false;
      object nullResult = null;
      ReplyBuilder.Set(nullResult);
      FlushReply();
      APIConnected();
    }

    public void APIDisconnected() {
      // The cell is cleared, and the flag is reset so the next connect can send a fresh value.
      DisposeRequest();
      myReplySent = false;
      object nullResult = null;
      ReplyBuilder.Set(nullResult);
      FlushReply();
    }

    private static RenviRio.Logger log = RenviRio.LoggerFactory.GetLogger(typeof(FICellSvcLink));
    /// <summary>
    /// Resolved again from the field name on every connect.
    /// </summary>
    private IIDAPIField myField;
    private string myIdentifier;
    private bool myReplySent;
    private IIDAPIRequest myRequest;
    private XLEasyCell myXLPosition;

    //--------------------------------------------------------------------------
    public static object NullIfInvalid(object val) {
      // Each listed type is set to null when Value.IsUndefined reports its undefined marker. Any
      // other type, or a defined value, is returned unchanged.
      if (val != null) {
        if (val is int && Value.IsUndefined((int)val))
          val = null;
        else if (val is long && Value.IsUndefined((long)val))
          val = null;
        else if (val is double && Value.IsUndefined((double)val))
          val = null;
        else if (val is Price && Value.IsUndefined((Price)val))
          val = null;
        else if (val is DateTime && Value.IsUndefined((DateTime)val))
          val = null;
        else if (val is Date && Value.IsUndefined((Date)val))
          val = null;
        else if (val is DateOrDateTime && Value.IsUndefined((DateOrDateTime)val))
          val = null;
      }
      return val;
    }
  }
}
