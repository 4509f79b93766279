/*
 * Static hooks whose attach and detach methods invoke delegates assigned elsewhere and do nothing
 * while the matching delegate is unset.
 */
namespace DalleZo.Avalanche {
    public class GlobalExceptionHandler {
        public static GEHDelegate AttachGlobalExceptionHandlersDelegate;
        public static GEHDelegate DetachGlobalExceptionHandlersDelegate;

        public static void AttachGlobalExceptionHandlers() {
            if (AttachGlobalExceptionHandlersDelegate != null) {
                AttachGlobalExceptionHandlersDelegate();
            }
        }

        public static void DetachGlobalExceptionHandlers() {
            if (DetachGlobalExceptionHandlersDelegate != null) {
                DetachGlobalExceptionHandlersDelegate();
            }
        }
    }
}
