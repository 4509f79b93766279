/*
 * Builds the converter for a type pair. Construct first tries the unmanaged path, which works in
 * two steps. constructUnmanaged0 matches TDst against eight supported types and passes the
 * matching concrete type on through constructForDst; constructUnmanaged1 then matches TSrc the
 * same way. Only after both matches can CoreUnmanagedConverter be instantiated, since it needs
 * concrete types that satisfy the unmanaged constraint. Every pair of the eight types is
 * integer-like or double, so every unmanaged converter built here has a known conversion kind. If
 * either type is unmatched, a managed converter is returned.
 */
using System;
using System.Runtime.CompilerServices;

namespace CU.Core
{
    //==============================================================
    // CoreConverterFactory
    //--------------------------------------------------------------
    public static class CoreConverterFactory
    {
        // public: ----------------------------------
        //--------------------------------------------------------------
        public static ICoreConverterTT<TDst, TSrc> Construct<TDst, TSrc>()
        {
            // Returns null unless both TDst and TSrc are among the eight supported types.
            var cobj = constructUnmanaged0<TDst, TSrc>();

            // The converter was built from types proven equal to TDst and TSrc by typeof checks,
            // so this cast matches.
            if (cobj != null)
                return cobj as ICoreConverterTT<TDst, TSrc>;

            // Any other pair falls back to the Convert.ChangeType-based converter.
            return new CoreManagedConverter<TDst, TSrc>();
        }

        // private: ---------------------------------
        //--------------------------------------------------------------
        private static bool IsType<T1, T2>() 
        {
            return typeof(T1) == typeof(T2);
        }

        //--------------------------------------------------------------
        private static ICoreConverter constructUnmanaged0<TDst, TSrc>()
        {
            // unmanaged type = primitives types + blittable structs + unsafe pointers 
            if (isDstType<TDst, TSrc, bool>()) { return constructForDst<TDst, TSrc, bool>(); }
            // Every test is exact type equality, so the order of these checks does not change
            // which branch matches.
            if (isDstType<TDst, TSrc, byte>()) { return constructForDst<TDst, TSrc, byte >(); }
            if (isDstType<TDst, TSrc, short>()){ return constructForDst<TDst, TSrc, short>(); }
            if (isDstType<TDst, TSrc, int>())  { return constructForDst<TDst, TSrc, int  >(); }
            if (isDstType<TDst, TSrc, long>()) { return constructForDst<TDst, TSrc, long >(); }
            if (isDstType<TDst, TSrc, Date>()) { return constructForDst<TDst, TSrc, Date>();  }
            if (isDstType<TDst, TSrc, DateTime>()) { return constructForDst<TDst, TSrc, DateTime>();  }
            if (isDstType<TDst, TSrc, double>()){ return constructForDst<TDst, TSrc, double>(); }
            return null;
        }

        //--------------------------------------------------------------
        private static ICoreConverter constructUnmanaged1<TDst, TSrc>() where TDst : unmanaged 
        {
            // unmanaged type = primitives types + blittable structs + unsafe pointers 
            if (isSrcType<TDst, TSrc, bool>()) { return constructForSrc<TDst, TSrc, bool>(); }
            if (isSrcType<TDst, TSrc, byte>()) { return constructForSrc<TDst, TSrc, byte >(); }
            if (isSrcType<TDst, TSrc, short>()){ return constructForSrc<TDst, TSrc, short>(); }
            if (isSrcType<TDst, TSrc, int>())  { return constructForSrc<TDst, TSrc, int  >(); }
            if (isSrcType<TDst, TSrc, long>()) { return constructForSrc<TDst, TSrc, long >(); }
            if (isSrcType<TDst, TSrc, Date>()) { return constructForSrc<TDst, TSrc, Date >(); }
            if (isSrcType<TDst, TSrc, DateTime>()) { return constructForSrc<TDst, TSrc, DateTime >(); }
            if (isSrcType<TDst, TSrc, double>()){ return constructForSrc<TDst, TSrc, double >(); }
            return null;
        }


        // private: ---------------------------------
        //--------------------------------------------------------------
        internal static bool isDstType<TDst, TSrc, T>() { return typeof(TDst) == typeof(T); }
        /// <summary>
        /// Substitutes the concrete unmanaged T for TDst, which lets the next step satisfy the
        /// unmanaged constraint.
        /// </summary>
        internal static ICoreConverter constructForDst<TDst, TSrc, T>() where T : unmanaged { return constructUnmanaged1<T, TSrc>();  }
        internal static bool isSrcType<TDst, TSrc, T>() where TDst : unmanaged { return typeof(TSrc) == typeof(T); }
        /// <summary>
        /// The converter is a struct, so returning it as ICoreConverter boxes it.
        /// </summary>
        internal static ICoreConverter constructForSrc<TDst, TSrc, T>() where TDst : unmanaged where T : unmanaged { return new CoreUnmanagedConverter<TDst, T>(); }
    };
}
