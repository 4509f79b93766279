/*
 * Contract with a single PostInit method that takes no arguments and returns nothing.
 */
namespace com.dallezo.jmaf {

    public interface WithPostInitialization {
        void PostInit();
    }
}
