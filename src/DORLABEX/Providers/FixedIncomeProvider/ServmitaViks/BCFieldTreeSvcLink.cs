/*
 * Supplies the Bond Curves field tree. Each link registers with the shared IDAPIProvider. When the
 * API is connected, it fills the reply with one entry per bond curves field, a category list built
 * from the fields' tree paths, and the links between fields and categories, then flushes the
 * reply. When the connector has no data source, the link sets a not-entitled error instead.
 * Release unregisters the link before the base release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base.BondCurves;
using DORLABEX.IDAPI.Data;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.Providers.FixedIncomeProvider.ServmitaViks
{
    public class BCFieldTreeSvcLink : BCFieldTreeSvcLinkBase, APIListener
    {        
        public BCFieldTreeSvcLink(NodeSvcLink link)
            : base(link)
        {                     
            IDAPIProvider.Instance.AddListener(this);
        }

        public void APINotEntitled()
        {            
            SetError("Not entitled for Bond Curves");
        }       

        public void APIConnected()
        {            
            var dataSource = IDAPIProvider.Instance.DataSource;
            // Only a Connected data source produces a reply; otherwise the call returns with
            // nothing flushed.
            if (dataSource.ConnectionStatus != EConnectionStatus.Connected) return;            
            GenerateFieldTreeReply(dataSource);

            FlushReply();
        }


        private void GenerateFieldTreeReply(IDAPIDataSource dataSource)
        {
            var categorySet = new HashSet<string>();
            foreach (var field in dataSource.AllBondCurvesFields)
            {
                ReplyBuilder.Fields.AddNew();
                ReplyBuilder.Fields.SetName(field.Name);
                ReplyBuilder.Fields.SetRtdName(field.Name);
                ReplyBuilder.Fields.SetCaption(field.Caption);
                // The caption serves as both caption and description.
                ReplyBuilder.Fields.SetDescription(field.Caption);
                ReplyBuilder.Fields.SetIsUnitConvertible(false);
                ReplyBuilder.Fields.SetIsForexConvertible(false);
                ReplyBuilder.Fields.SetFieldType(flatTypeFromType(field.FieldType));
                ReplyBuilder.Fields.SetDisplayType(FlatType.None);

                // TreePath holds ';'-separated categories: "A;B" adds A and B with empty pieces
                // dropped, a path without ';' is one category, and a blank path falls under "_".
                if (!string.IsNullOrEmpty(field.TreePath) && field.TreePath.Contains(";"))
                {
                    var splitPath = field.TreePath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var path in splitPath)
                    {
                        categorySet.Add(path);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(field.TreePath))
                {
                    categorySet.Add(field.TreePath);
                }
                else
                {
                    categorySet.Add("_");
                }
            }

            // All categories are added before any link, and the set holds each distinct name once
            // across all fields.
            foreach (var category in categorySet)
            {
                ReplyBuilder.Categories.AddNew()
                    .SetName(category);
            }

            // Second pass: links each field to every category in its path, using the same split
            // and the same "_" fallback as the first pass, so each link names a category already
            // added.
            foreach (var field in dataSource.AllBondCurvesFields)
            {
                if (!string.IsNullOrWhiteSpace(field.TreePath))
                {
                    var splitPath = field.TreePath.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var path in splitPath)
                    {
                        ReplyBuilder.Link(path, field.Name);
                    }
                }
                else
                {
                    ReplyBuilder.Link("_", field.Name);
                }
            }
        }

        static FlatType flatTypeFromType(Type type)
        {
            // DateTime fields are reported as the CU.Date type rather than as a date-time type.
            if (type == typeof(DateTime))
                type = typeof(CU.Date);

            return FlatType.FromSystemType(type);
        }

        public void APIDisconnected()
        {
            
        }

        public override void Release()
        {
            IDAPIProvider.Instance.RemoveListener(this);
            base.Release();            
        }
    }
}
