using DalleZo.Avalanche.Utility;

namespace EvbeRix
{
    public partial class ELJTimeAndSalesSeries
    {
        /// <summary>
        /// The provider is the series' only source, so its status becomes the series' status.
        /// </summary>
        public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
        {
            if (myTimeAndSalesProvider == null)
                return;

            this.SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(newStatus), new SimpleStatusDescription(source.StatusDescription.ToString()));
        }

        private partial class RecordTzoStatusListener
        {
            /// <summary>
            /// Once the record is loaded the time zone offset is known and the series subscribes; any final
            /// status (0 ok, 2 and 3 errors) ends the listening.
            /// </summary>
            private void CheckForTimeZoneOffset(int status)
            {
                if (record == null)
                    return;
                if (status == 0)
                    outerInstance.SubscribeToInnerTimeAndSales();
                if (status == 0 || status == 2 || status == 3)
                {
                    record.RemoveStatusListener(this);
                    record.Dispose();
                    record = null;
                }
            }
        }
    }
}
