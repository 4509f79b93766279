/*
 * Service under SvcNumbers.UpdateFavorite that sends an XLUpdateFavorite request and replies with
 * an integer scalar view.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class UpdateFavoriteService : NodeSvcT<XLUpdateFavorite, XLUpdateFileView, TScalarView<int>>
    {
        public UpdateFavoriteService() : base(new TSvcType(SvcNumbers.UpdateFavorite))
        {
        }

        /// <summary>
        /// The request and callback pass straight to the base.
        /// </summary>
        public UpdateFavoriteService(XLUpdateFavorite rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.UpdateFavorite), rqData, onChanged)
        {
        }
    }
}
