/*
 * Declares the create-file service, which pairs an XLCreateFile request and its view with an
 * integer scalar reply. Both constructors pass the fixed service type code 28 to the base.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class CreateFileService : NodeSvcT<XLCreateFile, XLCreateFileView, TScalarView<int>> {
        public CreateFileService()
            : base(new TSvcType((ushort)28))
        {}
        public CreateFileService(XLCreateFile rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)28), rqData, onChanged)
        {}
    }
}
