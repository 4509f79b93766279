/*
 * Declares the connection-parameter read service, which pairs its request and view with a
 * TConnectionParamsView reply. Both constructors use service type code 1.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class ReadConnectionParamsService : NodeSvcT<XLReadConnectionParams, XLReadConnectionParamsView, TConnectionParamsView> {
        public ReadConnectionParamsService()
            : base(new TSvcType((ushort)1))
        {}
        public ReadConnectionParamsService(XLReadConnectionParams rqData, Action<INodeSvcT<XLReadConnectionParamsView, TConnectionParamsView>> onChanged)
            : base(new TSvcType((ushort)1), rqData, onChanged)
        {}
    }
}
