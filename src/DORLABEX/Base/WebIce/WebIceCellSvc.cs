using System;
using CU.ShMem;

namespace DORLABEX.Base.WebIce
{
    /// <summary>An active service with a TString request and a TVarValue reply </summary>
    public class WebIceCellSvc : NodeSvcTT<WebIceCellSvc, TString, TStringView, TVarValueView, TFlatNullView>
    {
        /// <summary>
        /// The type number must match the one the provider side registers for this service.
        /// </summary>
        public static readonly TSvcType SvcType = new TSvcType(289);

        public WebIceCellSvc() : base(SvcType)
        {
        }

        public WebIceCellSvc(TString rq, Action<WebIceCellSvc> onChanged = null, Action<WebIceCellSvc> onInfo = null)
            : base(SvcType, rq, onChanged, onInfo)
        {
        }

        /// <summary>Constructs the service </summary>
        public static WebIceCellSvc Construct(string rqStr, Action<WebIceCellSvc> onChanged = null, Action<WebIceCellSvc> onInfo = null)
        {
            // important..
            // even though we use a flat object called TString, we must construct the RQ from a real string
            using (var x = new TString(rqStr)) // construct a flat TString
            {
                // The request is handed to the service inside the using block; the flat TString is
                // disposed as soon as the constructor returns.
                return new WebIceCellSvc(x, onChanged, onInfo);
            }
        }
    }
}
