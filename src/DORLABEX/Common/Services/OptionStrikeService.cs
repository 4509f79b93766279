/*
 * Binds the OptionStrike service type to its request types and a double scalar reply. One
 * constructor sets only the type; the other also hands request data and a change callback to the
 * base.
 */
using DORLABEX.Base;
using CU.ShMem;
using System;

namespace DORLABEX.Common.Services
{
    public class OptionStrikeService : NodeSvcT<XLOptionStrikeParams, XLOptionStrikeParamsView, TScalarView<double>>
    {
        public OptionStrikeService()
            : base((TSvcType)ESvcType.Option_OptionStrike) { }

        public OptionStrikeService(XLOptionStrikeParams rqData, Action<INodeSvcT<XLOptionStrikeParamsView, TScalarView<double>>> onChanged)
            : base((TSvcType)ESvcType.Option_OptionStrike, rqData, onChanged) { }
    }
}
