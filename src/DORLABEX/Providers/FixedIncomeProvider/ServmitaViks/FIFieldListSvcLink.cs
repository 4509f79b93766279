/*
 * Publishes the list of provider fields when the provider connects. Each field that has a tree
 * path becomes one reply entry with its name, caption and flat type, and the other flags are fixed
 * to false or None. The link registers as a listener on construction and removes itself on
 * Release.
 */
using CU.ShMem;
using DORLABEX.Base.FixedIncome;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using System;
using System.Linq;

namespace DORLABEX.Providers.FixedIncomeProvider.ServmitaViks {
  public class FIFieldListSvcLink : FIFieldListSvcLinkBase, APIListener {
    public FIFieldListSvcLink(NodeSvcLink link)
        : base(link) {
      IDAPIProvider.Instance.AddListener(this);
    }

    #region APIListener interface implementation
    public void APINotEntitled() {
      SetError("Not entitled for Reference Data");
    }

    public void APIConnected() {
      IDAPIDataSource idapiDataSource = IDAPIProvider.Instance.DataSource;
      if (idapiDataSource.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) {
        return;
      }

      GenerateFieldListReply(idapiDataSource);
      FlushReply();
    }

    private void GenerateFieldListReply(IDAPIDataSource dataSource) {
      // Clearing first makes a repeated connect replace the list instead of appending duplicate
      // entries.
      ReplyBuilder.RemoveAll();
      // Fields with a null or empty tree path are not listed.
      foreach (var field in dataSource.AllFields.Where(x => !string.IsNullOrEmpty(x.TreePath))) {
        ReplyBuilder.AddNew();
        ReplyBuilder.SetName(field.Name);
        ReplyBuilder.SetRtdName(field.Name);
        ReplyBuilder.SetCaption(field.Caption);
        ReplyBuilder.SetDescription(field.Caption);
        ReplyBuilder.SetIsUnitConvertible(false);
        ReplyBuilder.SetIsForexConvertible(false);
        ReplyBuilder.SetFieldType(flatTypeFromType(field.FieldType));
        ReplyBuilder.SetDisplayType(FlatType.None);
        ReplyBuilder.SetIsOption(false);
        ReplyBuilder.SetIsPrice(false);
      }
    }

    private static FlatType flatTypeFromType(Type type) {
      // DateTime fields are reported as CU.Date and nullable DateTime fields as DateTime. These
      // are the types FICellSvcLink sends for such fields.
      if (type == typeof(DateTime))
        type = typeof(CU.Date);
      else if (type == typeof(DateTime?))
        type = typeof(DateTime);
      return FlatType.FromSystemType(type);
    }
    
    public void APIDisconnected() {
      
    }
    #endregion APIListener interface implementation

    public override void Release() {
      IDAPIProvider.Instance.RemoveListener(this);
      base.Release();
    }
  }
}
