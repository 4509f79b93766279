/*
 * Publishes provider fields together with the category tree they belong to. On connect, each field
 * with a tree path is added as an entry, and its semicolon-separated paths are collected as
 * categories. The categories are then emitted in the data source's TreePaths order, followed by
 * any leftovers. Finally, every field is linked to each of its categories and the reply is
 * flushed.
 */
using CU.ShMem;
using DORLABEX.Base.FixedIncome;
using DORLABEX.IDAPI;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Providers.FixedIncomeProvider.ServmitaViks
{
    public class FIFieldTreeSvcLink : FIFieldTreeSvcLinkBase, APIListener
    {
        public FIFieldTreeSvcLink(NodeSvcLink link)
            : base(link)
        {
            IDAPIProvider.Instance.AddListener(this);
        }

        #region APIListener interface implementation
        public void APINotEntitled()
        {
            SetError("Not entitled for Reference Data");
        }

        public void APIConnected()
        {
            IDAPIDataSource idapiDataSource = IDAPIProvider.Instance.DataSource;
            if (idapiDataSource.ConnectionStatus != CommonUtility.EConnectionStatus.Connected)
            {
                return;
            }

            GenerateFieldTreeReplyNew(idapiDataSource);
            FlushReply();
        }

        private void GenerateFieldTreeReplyNew(IDAPIDataSource dataSource)
        {
          // The set collects each category once, however many fields name it.
          HashSet<string> categories = new HashSet<string>();
            foreach (var field in dataSource.AllFields.Where(x => !string.IsNullOrEmpty(x.TreePath)))
            {
                ReplyBuilder.Fields.AddNew();
                ReplyBuilder.Fields.SetName(field.Name);
                ReplyBuilder.Fields.SetRtdName(field.Name);
                ReplyBuilder.Fields.SetCaption(field.Caption);
                ReplyBuilder.Fields.SetDescription(field.Caption);
                ReplyBuilder.Fields.SetIsUnitConvertible(false);
                ReplyBuilder.Fields.SetIsForexConvertible(false);
                ReplyBuilder.Fields.SetFieldType(flatTypeFromType(field.FieldType));
                ReplyBuilder.Fields.SetDisplayType(FlatType.None);

                if (field.TreePath.Contains(';'))
                {
                    string[] singlePaths = field.TreePath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var singlePath in singlePaths)
                        categories.Add(singlePath);
                }
                else
                {
                    categories.Add(field.TreePath);
                }
            }

            var sortedTreePaths = new List<string>();
            // Categories that appear in TreePaths keep that order. Names absent from TreePaths are
            // not added here.
            foreach (var treePath in dataSource.TreePaths)
            {
                if (categories.Contains(treePath))
                    sortedTreePaths.Add(treePath);
            }

            foreach (var category in sortedTreePaths)
            {
                ReplyBuilder.Categories.AddNew().SetName(category);
                // Removing the emitted names leaves only the categories not found in TreePaths.
                // The next loop adds those in set order.
                categories.Remove(category);
            }

            foreach (var category in categories)
            {
                ReplyBuilder.Categories.AddNew().SetName(category);
            }

            foreach (var field in dataSource.AllFields)
            {
                if (field.TreePath != null)
                {
                    foreach (var category in field.TreePath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        ReplyBuilder.Link(category, field.Name);
                    }
                }
            }
        }
        private static FlatType flatTypeFromType(Type type)
        {
            // Only DateTime is remapped here. Nullable DateTime goes to FromSystemType unchanged,
            // unlike in FIFieldListSvcLink.
            if (type == typeof(DateTime))
                type = typeof(CU.Date);
            return FlatType.FromSystemType(type);
        }

        public void APIDisconnected()
        {

        }
        #endregion APIListener interface implementation

        public override void Release()
        {
            IDAPIProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
