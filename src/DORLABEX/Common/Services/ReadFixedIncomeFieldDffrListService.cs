/*
 * Service that reads default, favorite, frequent or recent fixed-income field lists, each sent as
 * an XLReadFile request, and replies with a TVarRecordView. The service number comes from SvcType
 * in the first constructor. In the data constructors it comes from SvcNumbers, and the parameter
 * type alone decides which one.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class ReadFixedIncomeFieldDFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView>
    {
        /// <summary>
        /// The favorite, frequent and recent values equal those in
        /// ReadFIIdentifierFFRListService.SvcType; ReadDefault, 23, is extra here.
        /// </summary>
        public enum SvcType : byte
        {
            ReadDefault = 23,
            ReadFavorite = 16,
            ReadFrequent = 19,
            ReadRecent = 21
        }

        public ReadFixedIncomeFieldDFFRListService(SvcType svcType) : base(new TSvcType((byte)svcType))
        {
        }

        /// <summary>
        /// Casts the default list parameters to XLReadFile, the request type of the base.
        /// </summary>
        public ReadFixedIncomeFieldDFFRListService(XLReadDefaultFIFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadDefault), (XLReadFile)rqData, onChanged)
        {
        }

        public ReadFixedIncomeFieldDFFRListService(XLReadFavoriteFIFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadFavorite), (XLReadFile)rqData, onChanged)
        {
        }

        public ReadFixedIncomeFieldDFFRListService(XLReadFrequentFIFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadFrequent), (XLReadFile)rqData, onChanged)
        {
        }

        public ReadFixedIncomeFieldDFFRListService(XLReadRecentFIFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadRecent), (XLReadFile)rqData, onChanged)
        {
        }
    }
}
