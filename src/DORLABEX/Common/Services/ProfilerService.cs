/*
 * Declares two profiler services: a read service with a profiler reply view and an update service
 * with an int scalar reply. Each fixes its own service type, either alone or with request data and
 * a change callback.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;
using CU.Core;

namespace DORLABEX.Common.Services
{
    public class ReadProfilerService : NodeSvcT<XLReadProfiler, XLReadFileView, TProfilerView>
    {
        public ReadProfilerService()
            : base((TSvcType)ESvcType.Felicite_ReadProfiler) { }

        public ReadProfilerService(XLReadProfiler rqData, Action<INodeSvcT<XLReadFileView, TProfilerView>> onChanged)
            : base((TSvcType)ESvcType.Felicite_ReadProfiler, rqData, onChanged) { }

        /// <summary>
        /// The reply view is built by the factory for TVarRecordView from both handles and then
        /// cast, so that factory's result must be a TProfilerView for this getter to succeed.
        /// </summary>
        public override TProfilerView RpView
        {
            get { return (TProfilerView)TViewFactory<TVarRecordView>.ConstructRpView(RqHandle, RpHandle); }
        }
    }

    public class UpdateProfilerService : NodeSvcT<XLUpdateProfiler, XLUpdateFileView, TScalarView<int>>
    {
        public UpdateProfilerService()
            : base((TSvcType)ESvcType.Felicite_UpdateProfiler) { }

        public UpdateProfilerService(XLUpdateProfiler rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base((TSvcType)ESvcType.Felicite_UpdateProfiler, rqData, onChanged) { }
    }
}
