/*
 * Service with fixed number 8 that sends an XLCreateFileConfiguration request and gets an integer
 * scalar reply view.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class CreateFileConfigurationService : NodeSvcT<XLCreateFileConfiguration, XLCreateFileView, TScalarView<int>>
    {
        /// <summary>
        /// No request yet; GetRpViewAsync supplies one through Init.
        /// </summary>
        public CreateFileConfigurationService() : base(new TSvcType(8))
        {
        }

        public CreateFileConfigurationService(XLCreateFileConfiguration rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(8), rqData, onChanged)
        {
        }
    }
}
