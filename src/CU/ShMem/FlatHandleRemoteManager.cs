/*
 * Declares a class whose only member is an empty constructor.
 */
using CU.Core;

namespace CU.ShMem {
    public class FlatHandleRemoteManager {
        public FlatHandleRemoteManager() {
        }
    }
}
