/*
 * Converts values from one type to another. CoreConvert's general path uses Convert.ChangeType,
 * while GetConverter returns a converter cached once per type pair. CoreConverter's static
 * constructor builds that cached converter through CoreConverterFactory. The managed converter
 * decides once per pair between a plain cast for identical types and ChangeType otherwise. The
 * unmanaged converter reinterprets memory through pointers for a fixed set of integer-like types,
 * Date, DateTime and double; it chooses one conversion routine per pair when its static state is
 * initialised.
 */
using System;
using System.Runtime.CompilerServices;

namespace CU.Core
{
    //==============================================================
    // CoreConvert
    //--------------------------------------------------------------
    public static class CoreConvert
    {
        //--------------------------------------------------------------
        public static object ConvertTo(Type dstType, object srcValue)
        {
            // Convert.ChangeType throws when the value cannot be converted, for example a null
            // source with a value-type destination.
            return Convert.ChangeType(srcValue, dstType);
        }

        //--------------------------------------------------------------
        public static TDst ConvertTo<TDst>(object srcValue)
        {
            // The boxed result of ChangeType is unboxed or cast to TDst.
            return (TDst)ConvertTo(typeof(TDst), srcValue);
        }

        //--------------------------------------------------------------
        public static TDst ConvertTo<TDst, TSrc>(TSrc srcValue)
        {
            // The typed source is boxed and sent through the object-based path.
            return ConvertTo<TDst>(srcValue);
        }

        //--------------------------------------------------------------
        public static ICoreConverterTT<TDst, TSrc> GetConverter<TDst, TSrc>()
        {
            return CoreConverter<TDst, TSrc>.Instance;
        }
    }

    //==============================================================
    // CoreConverter<TDst, TSrc>
    //--------------------------------------------------------------
    class CoreConverter<TDst, TSrc>
    {
        /// <summary>
        /// A static constructor runs once for each closed TDst/TSrc pair, so every pair builds its
        /// converter a single time and then reuses Instance.
        /// </summary>
        static CoreConverter()
        {
            Instance = CoreConverterFactory.Construct<TDst, TSrc>();
        }

        public static readonly ICoreConverterTT<TDst, TSrc> Instance;
    };

    //==============================================================
    // CoreManagedConverter
    //--------------------------------------------------------------
    class CoreManagedConverter <TDst, TSrc> : ICoreConverterTT <TDst, TSrc>
    {
        // ICoreConverterTT
        //--------------------------------------------------------------
        public Type DstType
        {
            get { return typeof(TDst); }
        }

        //--------------------------------------------------------------
        public Type SrcType
        {
            get { return typeof(TSrc); }
        }

        //--------------------------------------------------------------
        public TDst GetValue(TSrc srcValue)
        {
            return ourConvert(srcValue);
        }

        //--------------------------------------------------------------
        public TDst GetValue(object srcValue)
        {
            return ourConvertObj(srcValue);
        }

        //--------------------------------------------------------------
        public object GetObjValue(object srcValue)
        {
            return ourConvertObj(srcValue);
        }

        // private: ---------------------------------
        //--------------------------------------------------------------
        static CoreManagedConverter()
        {
            // IsSameType is stored, but the routing below repeats the same type test directly.
            IsSameType = typeof(TDst) == typeof(TSrc);

            if (typeof(TDst) == typeof(TSrc))
            {
                // Identical types need no conversion, only a cast.
                ourConvert      = sameTypeConvert;
                ourConvertObj   = sameTypeConvertObj;
            }
            else
            {
                // Different types go through Convert.ChangeType via CoreConvert.
                ourConvert      = crossTypeConvert;
                ourConvertObj   = crossTypeConvertObj;
            }
        }

        //--------------------------------------------------------------
        static TDst sameTypeConvert(TSrc srcValue)
        {
            // Casting through object is required because C# allows no direct cast between two
            // unrelated generic parameters, even when they are the same type at run time.
            return (TDst)(object)srcValue;
        }

        //--------------------------------------------------------------
        static TDst sameTypeConvertObj(object srcValue)
        {
            // Throws InvalidCastException when the object is not a TDst.
            return (TDst)srcValue;
        }

        //--------------------------------------------------------------
        static TDst crossTypeConvert(TSrc srcValue)
        {
            return CoreConvert.ConvertTo<TDst, TSrc>(srcValue);
        }

        //--------------------------------------------------------------
        static TDst crossTypeConvertObj(object srcValue)
        {
            return CoreConvert.ConvertTo<TDst>(srcValue);
        }

        // private ----------------------------------
        static bool IsSameType;
        /// <summary>
        /// These delegates are static, so one choice is shared by every instance of the same closed
        /// type.
        /// </summary>
        static Func<TSrc, TDst>     ourConvert;
        static Func<object, TDst>   ourConvertObj;
    };

    //==============================================================
    // CoreUnmanagedConverter
    //--------------------------------------------------------------
    unsafe struct CoreUnmanagedConverter<TDst, TSrc> : ICoreConverterTT<TDst, TSrc>  
        where TDst : unmanaged 
        where TSrc : unmanaged 
    { 
        // ICoreConverterTT
        //--------------------------------------------------------------
        public Type DstType
        {
            get { return typeof(TDst); }
        }

        //--------------------------------------------------------------
        public Type SrcType
        {
            get { return typeof(TSrc); }
        }

        //--------------------------------------------------------------
        public TDst GetValue(TSrc srcValue)
        {
            // The delegate was chosen in the static constructor from the pair's conversion kind.
            return ourConversionDelegate(srcValue);
        }

        //--------------------------------------------------------------
        public TDst GetValue(object srcValue)
        {
            // Unmanaged types are value types, so the pattern matches only a value boxed as
            // exactly TSrc. Anything else fails and yields default(TDst).
            if (srcValue is TSrc s)
                return GetValue(s);

            DebugUtil.Failed("Wrong srcValue type");
            return default(TDst);
        }

        //--------------------------------------------------------------
        public object GetObjValue(object srcValue)
        {
            // Boxes the converted value.
            return GetValue(srcValue);
        }

        // public: ----------------------------------
        //--------------------------------------------------------------
        public static bool CanConvert
        {
            // False when the pair fits none of the supported kinds; GetValue then always returns
            // default(TDst).
            get { return ourConversionType != EConversionType.Unknown; }
        } 

        //--------------------------------------------------------------
        public static TDst Cast(TSrc src)
        {
            // Reinterprets the source's bits as TDst; the value itself is not converted.
            return *((TDst*)(&src));
        }

        //--------------------------------------------------------------
        internal static bool isLongType<T, T1>() { return typeof(T) == typeof(T1); }
        /// <summary>
        /// Compares exact type identity, the same test as isLongType.
        /// </summary>
        internal static bool isDoubleType<T, T1>() { return typeof(T) == typeof(T1); }


        // private: ---------------------------------
        //--------------------------------------------------------------
        private enum EConversionType
        {
            /// <summary>
            /// Marks a pair with no supported conversion; such a pair maps to convertUnknown.
            /// </summary>
            Unknown,
            Same,
            IntInt,
            IntDouble,
            DoubleInt,
        }

        //--------------------------------------------------------------
        private static Func<TSrc, TDst> GetConversionDelegate(EConversionType conversionType)
        {
            // Maps each conversion kind to its static routine; Unknown and any other value fall to
            // the default case.
            switch(conversionType)
            {
                case EConversionType.Same:      { return convertSame;      }
                case EConversionType.IntInt:    { return convertIntInt;    }
                case EConversionType.IntDouble: { return convertIntDouble; }
                case EConversionType.DoubleInt: { return convertDoubleInt; }
                default:                        { return convertUnknown;   }
            }
        }

        //--------------------------------------------------------------
        private static TDst convertSame(TSrc src)
        {
            // Source and destination are the same type, so copying the bits returns an equal
            // value.
            return *((TDst*)(&src));
        }

        //--------------------------------------------------------------
        private static TDst convertIntInt(TSrc src)
        {
            // A zeroed 8-byte long holds the source, so narrower sources copy into the low bytes
            // on little-endian x86; short and int sources are then sign-extended, so -1 stays -1.
            long l = 0;
            *((TSrc*)(&l)) = src;
            // widen changes only short and int sources. Bool and byte stay zero-extended, so byte
            // 255 remains 255.
            l = widen(l);

            // Reading the low bytes as TDst truncates for narrower destinations: on little-endian
            // x86, long 300 read as a byte gives 44 (300 - 256).
            return *((TDst*)(&l));
        }

        //--------------------------------------------------------------
        private static TDst convertIntDouble(TSrc src)
        {
            // Same zeroed-long staging as convertIntInt, so signed short and int values keep their
            // sign before conversion to double.
            long l = 0;
            *((TSrc*)(&l)) = src;

            l = widen(l);

            // An ordinary numeric conversion: short -5 becomes -5.0.
            double d = l;

            // TDst is double in this path, so the bits of d are returned as they are.
            return *((TDst*)(&d));
        }

        //--------------------------------------------------------------
        private static TDst convertDoubleInt(TSrc src)
        {
            // TSrc is double in this path, so its bits are read back as a double.
            double d = *((double*)(&src));

            // The cast truncates toward zero (2.9 gives 2, -2.9 gives -2). The low bytes are then
            // taken according to TDst's size.
            long l = (long)d;

            return *((TDst*)(&l));
        }

        //--------------------------------------------------------------
        private static TDst convertUnknown(TSrc src)
        {
            // Unsupported pairs always yield the destination's default value.
            return default(TDst);
        }

        //--------------------------------------------------------------
        private static long widen(long l)
        {
            // Re-reads the low 2 or 4 bytes as signed and widens them. A short -1 is staged as
            // 65535 in the long and comes back as -1.
            if (isLongType<TSrc, short>()) return *((short*)(&l));
            if (isLongType<TSrc, int>())   return *((int*)(&l));
            return l;
        }

        //--------------------------------------------------------------
        private static bool isLongBased<T>()
        {
            // Date and DateTime count as integer-like, so their raw bytes take the same integer
            // paths as the numeric types.
            return isLongType<T, bool>() ||  isLongType<T, byte>() ||  isLongType<T, short>() ||  isLongType<T, int>() ||  isLongType<T, long>() ||
                   isLongType<T, Date>() ||  isLongType<T, DateTime>();
        }

        //--------------------------------------------------------------
        private static bool isDoubleBased<T>()
        {
            return isDoubleType<T, double>();
        }

        //--------------------------------------------------------------
        private static bool isLongOrDoubleBased<T>()
        {
            return isDoubleBased<T>() || isLongBased<T>();
        }

        //--------------------------------------------------------------
        private static EConversionType GetConversionType()
        {
            // Identical types use Same only when the type is one of the listed types; any other
            // identical pair falls through to Unknown.
            if (typeof(TDst) == typeof(TSrc))
            {
                if (isLongOrDoubleBased<TSrc>())
                    return EConversionType.Same;
            }
            else if (isDoubleBased<TSrc>())
            {
                // A double destination never reaches here, because double to double was taken as
                // Same above.
                if (isLongBased<TDst>())
                    return EConversionType.DoubleInt;
            }
            else if (isLongBased<TSrc>())
            {
                if (isLongBased<TDst>())
                    return EConversionType.IntInt;

                if (isDoubleBased<TDst>())
                    return EConversionType.IntDouble;
            }

            return EConversionType.Unknown;
        }

        // private static ---------------------------
        static CoreUnmanagedConverter()
        {
            // Runs once per closed pair: the kind is classified first, then the delegate for it is
            // fixed.
            ourConversionType       = GetConversionType();
            ourConversionDelegate   = GetConversionDelegate(ourConversionType);
        }

        //--------------------------------------------------------------
        private static Date      toDate(long totalDays)     { return Date.From((int)totalDays);        }
        /// <summary>
        /// The cast to int truncates the fraction, so 3.7 days becomes day 3.
        /// </summary>
        private static Date      toDate(double totalDays)   { return Date.From((int)totalDays);        }
        private static long      toLong(Date d)             { return d.TotalDays;                      }
        private static double    toDouble(Date d)           { return d.TotalDays;                      }
        /// <summary>
        /// Multiplies by 10,000,000 because DateTime ticks are 100-nanosecond units, which is ten
        /// million per second.
        /// </summary>
        private static DateTime  toDateTime(long totalSeconds) { return new DateTime(totalSeconds * 10000000 );         }
    
        // private static ---------------------------
        private static Func<TSrc, TDst> ourConversionDelegate;
        private static EConversionType ourConversionType;
    };
}
