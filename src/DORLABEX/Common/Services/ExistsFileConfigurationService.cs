/*
 * Service with fixed number 6 that sends an XLExistsFileConfiguration request and replies with a
 * boolean scalar view.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class ExistsFileConfigurationService : NodeSvcT<XLExistsFileConfiguration, XLExistsFileView, TScalarView<bool>>
    {
        /// <summary>
        /// The request is supplied later through Init.
        /// </summary>
        public ExistsFileConfigurationService() : base(new TSvcType(6))
        {
        }

        public ExistsFileConfigurationService(XLExistsFileConfiguration rqData, Action<INodeSvcT<XLExistsFileView, TScalarView<bool>>> onChanged) : base(new TSvcType(6), rqData, onChanged)
        {
        }
    }
}
