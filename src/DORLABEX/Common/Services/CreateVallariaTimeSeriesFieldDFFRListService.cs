/*
 * Declares a service that takes the default time-series field list parameters as its request. It
 * shares the create-file view and the integer scalar reply with the quote variant.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class CreateVallariaTimeSeriesFieldDFFRListService : NodeSvcT<XLCreateDefaultVallariaTimeSeriesFieldListParams, XLCreateFileView, TScalarView<int>> {
        /// <summary>
        /// Both constructors use SvcNumbers.CreateDefault, the same code as the quote create
        /// service. Only the request parameter type tells the two apart.
        /// </summary>
        public CreateVallariaTimeSeriesFieldDFFRListService()
            : base(new TSvcType((ushort)SvcNumbers.CreateDefault))
        {}
        public CreateVallariaTimeSeriesFieldDFFRListService(XLCreateDefaultVallariaTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)SvcNumbers.CreateDefault), rqData, onChanged)
        {}
    }
}
