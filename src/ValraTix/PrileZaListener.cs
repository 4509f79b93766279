using System;
using System.Linq;

namespace ValraTix {
    /// <summary>
    /// Receives download results, alias replacement and report-information reads for a PrileZa.
    /// </summary>
    public interface PrileZaListener {
        void OnErrorDownloading(PrileZa prileZa, int requestID);

        void OnDataDownloaded(PrileZa prileZa, SelraRa data, int requestID);

        /// <summary>
        /// Both the replaced and the replacing instance are passed so listeners can move their
        /// state across.
        /// </summary>
        void OnPrileZaChanged(PrileZa oldZenviNex, PrileZa newZenviNex);

        /// <summary>
        /// The flag separates network failures from other read errors.
        /// </summary>
        void OnErrorReportInformationRead(PrileZa prileZa, long reportInfoRequestID, bool isNetworkProblem);

        void OnReportInformationRead(PrileZa prileZa, DateTime from, DateTime to, long reportInfoRequestID);

        void ExternalRefresh();
    }
}
