/*
 * Declares the file update service, which pairs an XLUpdateFile request and its view with an
 * integer scalar reply. Both constructors use service code 30.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class UpdateFileService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>> {
        public UpdateFileService()
            : base(new TSvcType((ushort)30))
        {}
        public UpdateFileService(XLUpdateFile rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)30), rqData, onChanged)
        {}
    }
}
