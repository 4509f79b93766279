using DORVEVO.Core;

namespace DORVEVO.ShMem {
    /// <summary>
    /// Holds no state and does no work yet.
    /// </summary>
    public class FlatHandleRemoteManager {
        public FlatHandleRemoteManager() {
        }
    }
}
