    //--------------------------------------------------------------------------
    namespace CU.ShMem {
    //--------------------------------------------------------------------------
    public struct TFlatArrayItem<T, TView, TX>
        where T : unmanaged
        where TView : unmanaged
        where TX : class
        {
        /// <summary>
        /// Raw stored item; for handle items this is the shared-memory reference itself, not the
        /// viewed data.
        /// </summary>
        public readonly T Value;
        //----------------------------------------------------------------------
        // F(T.Ptr) -> TView
        // T: unmanaged -> TView:
        // (1) view is the same  as item - reinterpret FlatPtr as TView
        // (2) view is different that item - construct TView from FlatPtr via reflection
        //----------------------------------------------------------------------
        // G(TView) -> T.Ptr
        // T: unmanaged -> TView:
        // (1) view is the same  as item - reinterpret TView as FlatPtr
        // (2) view is different that item - construct T from TView via reflection
        //----------------------------------------------------------------------

        public static readonly bool IsBlock = typeof(T) == typeof(FlatHandle);
        /// <summary>
        /// True only when the extended type is string, which decides how ToX and FromX convert.
        /// </summary>
        public static readonly bool IsString = typeof(TX) == typeof(string);

        public TFlatArrayItem(T value) =>
            Value = value;

        /// <summary>
        /// Builds the stored item from a view, reinterpreting its bits when view and item types
        /// match.
        /// </summary>
        public TFlatArrayItem(TView view) =>
            Value = FromView(view);

        public TFlatArrayItem(TX xValue) =>
            Value = FromX(xValue);

        public static T FromX(TX value) =>
            TFlatConverter<TX>.ToArrayItem<T>(value);

        public static TX ToX(T item) =>
            TFlatConverter<TX>.FromArrayItem<T>(item);

        //----------------------------------------------------------------------
        public static unsafe T FromView(TView view) {
            // Same type: the bits are copied unchanged. Otherwise the view is read as a FlatPtr,
            // so any distinct view type must begin with a FlatPtr layout.
            if (typeof(TView) == typeof(T))
                return *(T*)&view;
            var ptr = *(FlatPtr*)&view;
            return TFlatConverter<T>.FromPtr(ptr);
            }

        //----------------------------------------------------------------------
        public static unsafe TView ToView(T item) {
            // Same type: plain bit copy; otherwise TView is built from the item through its
            // constructor.
            if (typeof(TView) == typeof(T))
                return *(TView*)&item;
            return TConstructor<TView, T>.Construct(item);
            }

        static private FlatType ourFlatType;

        /// <summary>
        /// Resolves the flat type of all three type arguments once per closed generic type, so an
        /// unsupported type argument fails on first use of this item type.
        /// </summary>
        static TFlatArrayItem() {
            FlatType.FromSystemType<T>();
            FlatType.FromSystemType<TView>();
            FlatType.FromSystemType<TX>();
            }
        //----------------------------------------------------------------------
        }
    //--------------------------------------------------------------------------
    }
