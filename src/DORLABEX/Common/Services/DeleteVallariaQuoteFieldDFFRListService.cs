/*
 * Deletes a default or favorite quote field list through the delete-file request view, returning
 * an integer scalar. The request parameter type chooses which service code is sent.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class DeleteVallariaQuoteFieldDFFRListService : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>> {
        /// <summary>
        /// These byte codes match the time-series delete enum value for value. Each is widened to
        /// ushort before it is wrapped in TSvcType.
        /// </summary>
        public enum SvcType : byte {
            DeleteDefault = 25,
            DeleteFavorite = 18
        }

        /// <summary>
        /// Builds the service from an explicitly chosen code with no request data or change
        /// callback.
        /// </summary>
        public DeleteVallariaQuoteFieldDFFRListService(SvcType svcType)
            : base(new TSvcType((ushort)svcType))
        {}
        /// <summary>
        /// The overloads below fix the code from the parameter type: default parameters always send
        /// 25 and favorite parameters always send 18.
        /// </summary>
        public DeleteVallariaQuoteFieldDFFRListService(XLDeleteDefaultVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.DeleteDefault), rqData, onChanged)
        {}
        public DeleteVallariaQuoteFieldDFFRListService(XLDeleteFavoriteVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcType.DeleteFavorite), rqData, onChanged)
        {}
    }
}
