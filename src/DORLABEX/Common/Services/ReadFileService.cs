/*
 * Declares the generic file read, which pairs an XLReadFile request with a variable-record reply
 * view. Both constructors use service code 29.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class ReadFileService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView> {
        public ReadFileService()
            : base(new TSvcType((ushort)29))
        {}
        public ReadFileService(XLReadFile rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType((ushort)29), rqData, onChanged)
        {}
    }
}
