/*
 * Defines the alias query service type. Construct builds the request params from a symbol list and
 * a flag, then hands them to the generic node service base together with optional change and info
 * callbacks.
 */
using System;
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.Aliases
{
    public class AliasQuerySvc : NodeSvcTT<AliasQuerySvc, XLAliasQueryParams, XLAliasQueryParamsView, TStringArrayView, TFlatNullView>
    {
        public static readonly TSvcType SvcType = new TSvcType((ushort)ESvcTypeID.AliasQuery);

        public static AliasQuerySvc Construct(
            List<string> symbols,
            bool                areRoots,
            Action<AliasQuerySvc> onChanged = null,
            Action<AliasQuerySvc> onInfo = null)
        {
            // The params object is disposed as soon as the constructor returns, so the service has
            // use of it only during construction.
            using (var d = XLAliasQueryParams.Construct(symbols, areRoots))
                return new AliasQuerySvc(d, onChanged, onInfo);
        }

        public AliasQuerySvc()
            : base(SvcType)
        {
        }

        public AliasQuerySvc(XLAliasQueryParams rq,
            Action<AliasQuerySvc> onChanged = null,
            Action<AliasQuerySvc> onInfo = null)
            : base(SvcType, rq, onChanged, onInfo)
        {
        }
    }
}
