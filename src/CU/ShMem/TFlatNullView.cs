    /*
     * An empty view that takes a pointer or a handle and stores nothing; it pairs with TFlatNull.
     */
    namespace CU.ShMem {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    public struct TFlatNullView { 
        public TFlatNullView(FlatPtr ptr) {}
        public TFlatNullView(FlatHandle h) {}
        }
    //--------------------------------------------------------------------------
    }
