/*
 * A provider that answers field auto-complete requests, each for one kind of data view. Every
 * public method is tagged with a ServiceMethod number and builds the matching auto-complete
 * service from the incoming NodeSvcLink, returning it as an ISMService. None of the methods keeps
 * a reference to the service it creates or shares any state with the others, so each request gets
 * its own independent service object.
 */
using CU.ShMem;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.CompositeProvider.Services;

namespace DORLABEX.Providers.CompositeProvider {
    public class FieldAutoCompleteProvider : Provider {
        /// <summary>
        /// The provider is passed null and true, and Initialize is then called from within the
        /// constructor, so nothing needs to be called on the instance after construction.
        /// </summary>
        public FieldAutoCompleteProvider() : base(null, true) {
            this.Initialize();
        }
        [ServiceMethod(68)]
        public virtual ISMService ProvideQuoteFieldAutoComplete(NodeSvcLink svc) {
            return new QuoteFieldAutoCompleteSvc(svc);
        }
        [ServiceMethod(73)]
        public virtual ISMService ProvideTickFieldAutoComplete(NodeSvcLink svc) {
            return new TickFieldAutoCompleteSvc(svc);
        }
        [ServiceMethod(77)]
        public virtual ISMService ProvideTimeAndSalesFieldAutoComplete(NodeSvcLink svc) {
            return new TimeAndSalesFieldAutoCompleteSvc(svc);
        }
        [ServiceMethod(84)]
        public virtual ISMService ProvideTimeSeriesFieldAutoComplete(NodeSvcLink svc) {
            return new TimeSeriesFieldAutoCompleteSvc(svc);
        }
        /// <summary>
        /// The two methods whose names mention Vallaria return the Recognition services, so here
        /// the method name and the service type differ.
        /// </summary>
        [ServiceMethod(103)]
        public virtual ISMService ProvideVallariaQuoteFieldAutoComplete(NodeSvcLink svc) {
            return new RecognitionQuoteFieldAutoCompleteSvc(svc);
        }
        [ServiceMethod(110)]
        public virtual ISMService ProvideVallariaTimeSeriesFieldAutoComplete(NodeSvcLink svc) {
            return new RecognitionTimeSeriesFieldAutoCompleteSvc(svc);
        }
        [ServiceMethod(123)]
        public virtual ISMService ProvideCScreenFieldAutoComplete(NodeSvcLink svc) {
            return new CScreenFieldAutoCompleteSvc(svc);
        }
        [ServiceMethod(115)]
        public virtual ISMService ProvideIPAFieldAutoComplete(NodeSvcLink svc) {
            return new IPAFieldAutoCompleteSvc(svc);
        }
        [ServiceMethod(80)]
        public virtual ISMService ProvideWaterfallFieldAutoComplete(NodeSvcLink svc) {
            return new WaterfallFieldAutoCompleteSvc(svc);
        }
    }
}
