/*
 * Service under SvcNumbers.CreateDefault that sends default fixed-income field list parameters as
 * a create-file request and gets an integer scalar reply.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class CreateFixedIncomeFieldDFFRListService : NodeSvcT<XLCreateDefaultFIFieldListParams, XLCreateFileView, TScalarView<int>>
    {
        /// <summary>
        /// The request comes later, for example via Init in GetRpViewAsync.
        /// </summary>
        public CreateFixedIncomeFieldDFFRListService() : base(new TSvcType(SvcNumbers.CreateDefault))
        {
        }

        public CreateFixedIncomeFieldDFFRListService(XLCreateDefaultFIFieldListParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.CreateDefault), rqData, onChanged)
        {
        }
    }
}
