/*
 * Service that reads favorite, frequent or recent FI identifier lists as XLReadFile requests and
 * replies with a TVarRecordView. The first constructor takes its number from the SvcType enum.
 * Each data constructor picks a SvcNumbers constant from its parameter type and casts the
 * parameters to XLReadFile.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class ReadFIIdentifierFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView>
    {
        /// <summary>
        /// These values are passed as the byte service number, so ReadFrequent gives 19.
        /// </summary>
        public enum SvcType : byte
        {
            ReadFavorite = 16,
            ReadFrequent = 19,
            ReadRecent = 21
        }

        public ReadFIIdentifierFFRListService(SvcType svcType) : base(new TSvcType((byte)svcType))
        {
        }

        public ReadFIIdentifierFFRListService(XLReadFavoriteFIIdentifierListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadFavorite), (XLReadFile)rqData, onChanged)
        {
        }

        public ReadFIIdentifierFFRListService(XLReadFrequentFIIdentifierListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadFrequent), (XLReadFile)rqData, onChanged)
        {
        }

        public ReadFIIdentifierFFRListService(XLReadRecentFIIdentifierListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadRecent), (XLReadFile)rqData, onChanged)
        {
        }
    }
}
