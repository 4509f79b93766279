/*
 * Service that updates favorite, frequent or recent FI identifier lists, each sent as an
 * XLUpdateFile request, with an integer scalar reply. The first constructor takes a SvcType value
 * as the byte service number. The data constructors choose a SvcNumbers constant by parameter type
 * and cast the parameters to XLUpdateFile.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class UpdateFIIdentifierFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>>
    {
        /// <summary>
        /// For example, UpdateRecent passes 22 as the service number.
        /// </summary>
        public enum SvcType : byte
        {
            UpdateFavorite = 17,
            UpdateFrequent = 20,
            UpdateRecent = 22
        }

        public UpdateFIIdentifierFFRListService(SvcType svcType) : base(new TSvcType((byte)svcType))
        {
        }

        public UpdateFIIdentifierFFRListService(XLUpdateFavoriteFIIdentifierListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.UpdateFavorite), (XLUpdateFile)rqData, onChanged)
        {
        }

        public UpdateFIIdentifierFFRListService(XLUpdateFrequentFIIdentifierListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.UpdateFrequent), (XLUpdateFile)rqData, onChanged)
        {
        }

        public UpdateFIIdentifierFFRListService(XLUpdateRecentFIIdentifierListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.UpdateRecent), (XLUpdateFile)rqData, onChanged)
        {
        }
    }
}
