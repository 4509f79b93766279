/*
 * Deletes a default or favorite time-series field list through the delete-file request view,
 * returning an integer scalar. The overload that is chosen determines the service code.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class DeleteVallariaTimeSeriesFieldDFFRListService : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>> {
        /// <summary>
        /// The values are the same as in the quote delete enum, 25 and 18. They are cast from byte
        /// to ushort when the TSvcType is built.
        /// </summary>
        public enum SvcType : byte {
            DeleteDefault = 25,
            DeleteFavorite = 18
        }

        /// <summary>
        /// Takes the code as a parameter and supplies no request data or onChanged callback to the
        /// base.
        /// </summary>
        public DeleteVallariaTimeSeriesFieldDFFRListService(SvcType svcType)
            : base(new TSvcType((ushort)svcType))
        {}
        /// <summary>
        /// The typed overloads pin the code: default parameters map to DeleteDefault (25) and
        /// favorite parameters map to DeleteFavorite (18).
        /// </summary>
        public DeleteVallariaTimeSeriesFieldDFFRListService(XLDeleteDefaultVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.DeleteDefault), rqData, onChanged)
        {}
        public DeleteVallariaTimeSeriesFieldDFFRListService(XLDeleteFavoriteVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.DeleteFavorite), rqData, onChanged)
        {}
    }
}
