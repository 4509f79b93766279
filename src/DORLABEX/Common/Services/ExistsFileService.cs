/*
 * Declares the exists-file service, which pairs an XLExistsFile request with a Boolean scalar
 * reply instead of an int. Both constructors use service type code 27.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class ExistsFileService : NodeSvcT<XLExistsFile, XLExistsFileView, TScalarView<Boolean>> {
        public ExistsFileService()
            : base(new TSvcType((ushort)27))
        {}
        public ExistsFileService(XLExistsFile rqData, Action<INodeSvcT<XLExistsFileView, TScalarView<Boolean>>> onChanged)
            : base(new TSvcType((ushort)27), rqData, onChanged)
        {}
    }
}
