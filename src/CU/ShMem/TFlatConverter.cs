/*
 * Maps CLR types and flat type tags to converter objects and exposes typed shortcuts through them.
 * The static constructor fills two dictionaries, and Resolve looks converters up by runtime type,
 * generic argument, handle, pointer or flat type, returning null when none is registered.
 * SafeResolve replaces null with a TMissingConverter. TFlatConverter<T> caches one resolved
 * converter per T. TUnmanagedConverter picks, once per source and target type pair, how to turn
 * one unmanaged numeric value into another.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
	public class FlatConverter
	{
		/// <summary>
		/// Keyed by exact CLR type, so a subclass of a registered type does not resolve.
		/// </summary>
		private static Dictionary<Type, IFlatConverter> myBySystemType;
		/// <summary>
		/// Only the first converter registered for a given FlatType is stored here, so registration
		/// order decides which converter reverse lookups return.
		/// </summary>
		private static Dictionary<FlatType, IFlatConverter> myByFlatType;

		public static IFlatConverter Resolve(object objValue)
		{
			// A null value has no runtime type to look up, so it resolves to null.
			if (objValue == null)
			{
				return null;
			}
			return Resolve(objValue.GetType());
		}

		public static IFlatConverter Resolve<T>() => Resolve(typeof(T));

		public static IFlatConverter Resolve(Type t)
		{
			// Returns null for an unregistered type. The match is exact, with no base-class or
			// interface search.
			if (!myBySystemType.ContainsKey(t))
			{
				return null;
			}

			return myBySystemType[t];
		}

		/// <summary>
		/// A handle is resolved through the flat type read from a pointer built on it.
		/// </summary>
		public static IFlatConverter Resolve(FlatHandle h) => Resolve(new FlatPtr(h));
		public static IFlatConverter Resolve(FlatPtr ptr) => Resolve(ptr.FlatType);

		public static IFlatConverter Resolve(FlatType t)
		{
			if (!myByFlatType.ContainsKey(t))
			{
				return null;
			}

			return myByFlatType[t];
		}

		/// <summary>
		/// Guarantees a non-null result, so SafeResolve callers can invoke members without a null
		/// check.
		/// </summary>
		private static IFlatConverter MakeSafe(IFlatConverter converter)
		{
			if (converter == null)
			{
				converter = new TMissingConverter();
			}
			return converter;
		}

		public static IFlatConverter SafeResolve(object objValue) => MakeSafe(Resolve(objValue));
		public static IFlatConverter SafeResolve<T>() => MakeSafe(Resolve<T>());
		public static IFlatConverter SafeResolve(Type t) => MakeSafe(Resolve(t));
		public static IFlatConverter SafeResolve(FlatHandle h) => MakeSafe(Resolve(h));
		public static IFlatConverter SafeResolve(FlatPtr ptr) => MakeSafe(Resolve(ptr));
		public static IFlatConverter SafeResolve(FlatType t) => MakeSafe(Resolve(t));

		private static void Add<T>(IFlatConverter conv)
		{
			// Keys come from the converter's own SystemType and FlatType. Dictionary.Add throws on
			// a repeated SystemType, and inside the static constructor that would surface as a
			// TypeInitializationException.
			myBySystemType.Add(conv.SystemType, conv);
			if (!myByFlatType.ContainsKey(conv.FlatType))
			{
				myByFlatType.Add(conv.FlatType, conv);
			}
		}

		/// <summary>
		/// Scalar converters are registered first, so they claim their FlatType entries before the
		/// string, blob, view, array, object and handle converters.
		/// </summary>
		static FlatConverter()
		{
			myBySystemType = new Dictionary<Type, IFlatConverter>();
			myByFlatType = new Dictionary<FlatType, IFlatConverter>();
			Add<bool>(new TScalarConverter<bool>());
			Add<byte>(new TScalarConverter<byte>());
			Add<short>(new TScalarConverter<short>());
			Add<int>(new TScalarConverter<int>());
			Add<long>(new TScalarConverter<long>());
			Add<Date>(new TScalarConverter<Date>());
			Add<DateTime>(new TScalarConverter<DateTime>());
			Add<double>(new TScalarConverter<double>());
			Add<FlatType>(new TScalarConverter<FlatType>());

			Add<string>(new TStringConverter());
			Add<byte[]>(new TBlobConverter());
			Add<Error>(new TErrorConverter());

			Add<TStringView>(new TStringViewConverter());
			Add<TBlobView>(new TBlobViewConverter());
			Add<TErrorView>(new TErrorViewConverter());

			Add<string[]>(new TStringArrayConverter());
			Add<Object>(new TObjConverter());

			Add<FlatHandle>(new TFlatHandleConverter());
		}
	}

	/// <summary>
	/// Caches the converter for T in a static field, so each closed type resolves only once.
	/// </summary>
	public class TFlatConverter<T>
	{
		public static IFlatConverter<T> Instance { get; private set; }

		static TFlatConverter()
		{
			// If the resolved converter does not implement IFlatConverter<T>, the as-cast leaves
			// Instance null, and every forwarding member below would then dereference null.
			Instance = FlatConverter.SafeResolve<T>() as IFlatConverter<T>;
		}
		public static FlatPtr AllocPtr(T value) => Instance.AllocPtr(value);
		public static T FromPtr(FlatPtr ptr) => Instance.FromPtr(ptr);
		public static FlatHandle AllocHandle(T value) => Instance.AllocHandle(value);
		public static T FromHandle(FlatHandle h) => Instance.FromHandle(h);
		public static bool IsScalar => Instance.IsScalar;
		public static bool IsScalarT<TX>() where TX : unmanaged => Instance.IsScalarT<TX>();
		public static TX ToScalar<TX>(T value) where TX : unmanaged => Instance.ToScalar<TX>(value);
		public static T FromScalar<TX>(TX scalar) where TX : unmanaged => Instance.FromScalar<TX>(scalar);
		public static TX ToArrayItem<TX>(T value) where TX : unmanaged => Instance.ToArrayItem<TX>(value);
		public static T FromArrayItem<TX>(TX item) where TX : unmanaged => Instance.FromArrayItem<TX>(item);

		public static bool IsType(Type t) => Instance.IsType(t);
		public static bool IsType<TX>() => Instance.IsType<TX>();
		public static bool IsType(FlatType t) => Instance.IsType(t);
		public static bool IsType(FlatPtr ptr) => Instance.IsType(ptr);
		
	}

	/// <summary>
	/// Converts between unmanaged scalar types by choosing a conversion kind once per type pair in
	/// the static constructor. Convert then just switches on that stored kind.
	/// </summary>
	public struct TUnmanagedConverter<TDst, TSrc> where TDst : unmanaged where TSrc : unmanaged
	{
		private enum EConversionType
		{
			Unknown = 0,
			Same = 1,
			IntInt = 2,
			IntDouble = 3,
			DoubleInt = 4,
		}
		private static EConversionType ourConversionType;

		public static bool CanConvert => ourConversionType != EConversionType.Unknown;

		/// <summary>
		/// For example, int 7 to double takes IntDouble: Widen gives 7L, which becomes 7.0, and
		/// those bytes are returned as TDst. A double 3.9 converted to long takes DoubleInt and
		/// yields 3, because the cast truncates toward zero.
		/// </summary>
		public static unsafe TDst Convert(TSrc src)
		{
			EConversionType conversion = ourConversionType;
			switch (conversion)
			{
				case EConversionType.Same:
					return *((TDst*)&src);
				case EConversionType.IntInt:
				{
					long Longer = Widen(src);
					return *((TDst*)&Longer);
				}
				case EConversionType.IntDouble:
				{
					long Longer = Widen(src);
					double dbl = Longer;
					return *((TDst*)&dbl);
				}
				case EConversionType.DoubleInt:
				{
					long Longer = (long)*((double*)&src);
					return *((TDst*)&Longer);
				}
			}
			// Unknown pairs fall through to the default value; CanConvert reports this case
			// beforehand.
			return default(TDst);
		}

		/// <summary>
		/// Reads short and int through their own types so that negative values are sign-extended,
		/// for example short -1 becomes -1L. Every other type is copied into a zeroed long without
		/// sign extension, so byte 255 becomes 255L.
		/// </summary>
		private static unsafe long Widen(TSrc src)
		{
			if (typeof(TSrc) == typeof(short))
			{
				return *((short*)&src);
			}
			if (typeof(TSrc) == typeof(int))
			{
				return *((int*)&src);
			}
			long Longer = 0L;
			*((TSrc*)&Longer) = src;
			return Longer;
		}

		public static unsafe TDst Cast(TSrc src)
		{
			return *(TDst*)&src;
		}

		/// <summary>
		/// Decides the kind from the FlatType classification. For example, int to long are both
		/// long-based with different storage, giving IntInt. Double to double shares storage,
		/// giving Same. A type with no FlatType gives Unknown.
		/// </summary>
		private static EConversionType GetConversionType()
		{
			FlatType TSrcType = FlatType.FromSystemValueType(typeof(TSrc));
			FlatType TDstType = FlatType.FromSystemValueType(typeof(TDst));

			if (TSrcType.IsNone || TDstType.IsNone)
			{
				return EConversionType.Unknown;
			}

			if (TSrcType.StorageID == TDstType.StorageID)
			{
				return EConversionType.Same;
			}

			if (TSrcType.IsLongBased)
			{
				if (!TDstType.IsLongBased)
				{
					return EConversionType.IntDouble;
				}
				return EConversionType.IntInt;
			}

			if (TSrcType.IsDouble)
			{
				if (!TDstType.IsDouble)
				{
					return EConversionType.DoubleInt;
				}
				return EConversionType.Same;
			}
			return EConversionType.Unknown;
		}

		static TUnmanagedConverter()
		{
			ourConversionType = GetConversionType();
		}

		private static Date toDate(long totalDays)
		{
			return Date.From((int)totalDays);
		}
		/// <summary>
		/// The cast truncates toward zero, so 3.9 days becomes day 3.
		/// </summary>
		private static Date toDate(double totalDays)
		{
			return Date.From((int)totalDays);
		}

		private static long toLong(Date d)
		{
			return d.TotalDays;
		}

		private static double toDouble(Date d)
		{
			return d.TotalDays;
		}

		private static DateTime toDateTime(long totalSeconds)
		{
			// A DateTime tick is 100 ns, so each second is 10,000,000 ticks. For example, 60
			// seconds gives 600,000,000 ticks.
			return new DateTime(totalSeconds * 10_000_000);
		}
	}
}
