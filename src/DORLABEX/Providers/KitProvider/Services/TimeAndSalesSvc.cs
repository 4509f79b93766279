using DORLABEX.Clients.Kit.Requests;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.Providers.Common.Services;

using DORLABEX.Clients.Common.Interfaces;

using CU.ShMem;

namespace DORLABEX.Providers.KitProvider.Services
{
    /// <summary>
    /// Service to retrieve Time And Sales values for the TimeAndSalesLink.
    /// </summary>
    internal class TimeAndSalesSvc : Service
    {
        /// <summary> Constructor </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if either request, service or 
        /// provider is null. </exception>
        internal TimeAndSalesSvc (TimeAndSalesRequest request, NodeSvcLink service, 
            IClient<IKitConnector> provider) : base(request, service, provider)
        {}


        /// <summary>
        /// Checks if the view is Done, and if so, disposes of this Service.
        /// </summary>
        protected override void SetReply()
        {
            // The base reply is set first so that Value holds the latest view before the Done
            // check reads it.
            base.SetReply();
            IFlatObject replyValue = Value;
            // A null reply skips the Done check, so the service stays alive until a reply arrives.
            if (replyValue!= null)
            {
                DORLABEX.Base.TTimeAndSalesView timeAndSalesView = new DORLABEX.Base.TTimeAndSalesView(replyValue.GetHandle(false));
                // Once the view reports Done no further updates are expected, so the service
                // disposes itself.
                if (timeAndSalesView.IsDone.Value)
                    this.Dispose();
            }

        }
    }
}
