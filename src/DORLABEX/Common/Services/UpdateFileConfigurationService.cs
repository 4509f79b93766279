/*
 * Service under SvcNumbers.UpdateFileConfiguration that sends an XLUpdateFileConfiguration request
 * and replies with an integer scalar view.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class UpdateFileConfigurationService : NodeSvcT<XLUpdateFileConfiguration, XLUpdateFileView, TScalarView<int>>
    {
        /// <summary>
        /// The request comes later, for example through Init in GetRpViewAsync.
        /// </summary>
        public UpdateFileConfigurationService() : base(new TSvcType(SvcNumbers.UpdateFileConfiguration))
        {
        }

        public UpdateFileConfigurationService(XLUpdateFileConfiguration rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType(SvcNumbers.UpdateFileConfiguration), rqData, onChanged)
        {
        }
    }
}
