/*
 * Writes C screen settings using the update-file request view and an integer scalar reply. Its
 * code, 123, follows the read service's 122.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class UpdateCScreenSettingsService : NodeSvcT<XLUpdateCScreenSettings, XLUpdateFileView, TScalarView<int>> {
        public UpdateCScreenSettingsService()
            : base(new TSvcType((ushort)123))
        {}
        public UpdateCScreenSettingsService(XLUpdateCScreenSettings rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)123), rqData, onChanged)
        {}
    }
}
