/*
 * Service under SvcNumbers.ReadFileConfiguration that sends an XLReadFileConfiguration request and
 * replies with a TVarRecordView, the same reply type the list reads use.
 */
using System;
using DORLABEX.Base;
using CU.ShMem;

namespace DORLABEX.Common.Services
{
    public class ReadFileConfigurationService : NodeSvcT<XLReadFileConfiguration, XLReadFileView, TVarRecordView>
    {
        /// <summary>
        /// The request is supplied later through Init.
        /// </summary>
        public ReadFileConfigurationService() : base(new TSvcType(SvcNumbers.ReadFileConfiguration))
        {
        }

        public ReadFileConfigurationService(XLReadFileConfiguration rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType(SvcNumbers.ReadFileConfiguration), rqData, onChanged)
        {
        }
    }
}
