/*
 * Service under SvcNumbers.ReadFavorite that sends an XLReadFavorite request and replies with a
 * TVarRecordView.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class ReadFavoriteService : NodeSvcT<XLReadFavorite, XLReadFileView, TVarRecordView>
    {
        /// <summary>
        /// The request comes later, for example through Init in GetRpViewAsync.
        /// </summary>
        public ReadFavoriteService() : base(new TSvcType(SvcNumbers.ReadFavorite))
        {
        }

        public ReadFavoriteService(XLReadFavorite rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadFavorite), rqData, onChanged)
        {
        }
    }
}
