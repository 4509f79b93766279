/*
 * A provider whose one tagged service method answers symbol auto-complete requests by building a
 * new SymbolAutoCompleteSvc from the incoming link.
 */
using CU.ShMem;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.CompositeProvider.Services;

namespace DORLABEX.Providers.CompositeProvider {
    public class SymbolAutoCompleteProvider : Provider {
        public SymbolAutoCompleteProvider() : base(null, true) {
            this.Initialize();
        }
        [ServiceMethod(94)]
        public virtual ISMService ProvideSymbolAutoComplete(NodeSvcLink svc) {
            return new SymbolAutoCompleteSvc(svc);
        }
    }
}
