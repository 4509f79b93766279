/*
 * Service for delete-file requests on fixed-income field lists, replying with an integer scalar
 * view. The service number comes from the SvcType enum in the first constructor, or from
 * SvcNumbers in the data constructors. Each data constructor casts its parameter type to the
 * shared XLDeleteFile request.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class DeleteFixedIncomeFieldDFFRListService : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>>
    {
        public enum SvcType : byte
        {
            DeleteDefault = 25,
            DeleteFavorite = 18
        }

        /// <summary>
        /// Casts the enum to its byte value, so DeleteDefault gives 25.
        /// </summary>
        public DeleteFixedIncomeFieldDFFRListService(SvcType svcType) : base(new TSvcType((byte)svcType))
        {
        }

        public DeleteFixedIncomeFieldDFFRListService(XLDeleteDefaultFIFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.DeleteDefault), (XLDeleteFile)rqData, onChanged)
        {
        }

        public DeleteFixedIncomeFieldDFFRListService(XLDeleteFavoriteFIFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.DeleteFavorite), (XLDeleteFile)rqData, onChanged)
        {
        }
    }
}
