/*
 * Service that sends favorite FI identifier list delete parameters under
 * SvcNumbers.DeleteFavorite, the number DeleteFavoriteService also uses, and gets an integer
 * scalar reply.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class DeleteFIIdentifierFFRListService : NodeSvcT<XLDeleteFavoriteFIIdentifierListParams, XLDeleteFileView, TScalarView<int>>
    {
        public DeleteFIIdentifierFFRListService() : base(new TSvcType(SvcNumbers.DeleteFavorite))
        {
        }

        /// <summary>
        /// The request and callback go unchanged to the base.
        /// </summary>
        public DeleteFIIdentifierFFRListService(XLDeleteFavoriteFIIdentifierListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.DeleteFavorite), rqData, onChanged)
        {
        }
    }
}
