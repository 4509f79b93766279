/*
 * Declares the delete-file service, which pairs an XLDeleteFile request and its view with an
 * integer scalar reply. Both constructors pass the fixed service type code 31.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class DeleteFileService : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>> {
        public DeleteFileService()
            : base(new TSvcType((ushort)31))
        {}
        public DeleteFileService(XLDeleteFile rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType((ushort)31), rqData, onChanged)
        {}
    }
}
