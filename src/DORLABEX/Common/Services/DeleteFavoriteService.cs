/*
 * Service under SvcNumbers.DeleteFavorite that sends an XLDeleteFavorite request and replies with
 * an integer scalar view.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class DeleteFavoriteService : NodeSvcT<XLDeleteFavorite, XLDeleteFileView, TScalarView<int>>
    {
        public DeleteFavoriteService() : base(new TSvcType(SvcNumbers.DeleteFavorite))
        {
        }

        /// <summary>
        /// Hands the request and change callback to the base under the same number as the empty
        /// constructor.
        /// </summary>
        public DeleteFavoriteService(XLDeleteFavorite rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.DeleteFavorite), rqData, onChanged)
        {
        }
    }
}
