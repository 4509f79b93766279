/*
 * Declares a service that takes the default quote field list parameters as its request. It reuses
 * the create-file request view and returns an integer scalar reply.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class CreateVallariaQuoteFieldDFFRListService : NodeSvcT<XLCreateDefaultVallariaQuoteFieldListParams, XLCreateFileView, TScalarView<int>> {
        /// <summary>
        /// Both constructors read their code from SvcNumbers.CreateDefault. The time-series create
        /// service uses the same constant, so changing that constant moves both services.
        /// </summary>
        public CreateVallariaQuoteFieldDFFRListService()
            : base(new TSvcType((ushort)SvcNumbers.CreateDefault))
        {}
        public CreateVallariaQuoteFieldDFFRListService(XLCreateDefaultVallariaQuoteFieldListParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcNumbers.CreateDefault), rqData, onChanged)
        {}
    }
}
