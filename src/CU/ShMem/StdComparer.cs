/*
 * Provides comparer singletons for the flat value types, plus a lookup that returns the first
 * registered comparer that fits a requested type. Scalar comparers rely on IComparable and
 * IEquatable. Handle comparers wrap each handle in a string, blob or variant view and let the view
 * compare. The X variants compare a stored string handle against a managed string. The static
 * registry lists one comparer per scalar type plus the variant handle comparer. GetDefaultComparer
 * scans it in order and returns null when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
	public class StdComparer
	{
		/// <summary>
		/// Treats every pair as equal, so sorting with it keeps any order and equality checks
		/// always succeed.
		/// </summary>
		public class TDummy<T1, T2> : IFlatComparer<T1, T2>
		{
			public int Compare(T1 t1, T2 t2) => 0;
			public bool IsEqual(T1 t1, T2 t2) => true;

			public static readonly TDummy<T1, T2> Instance = new TDummy<T1, T2>();
		}

		/// <summary>
		/// Reverses TOriginal's ordering by negating Compare but leaves IsEqual unchanged. The
		/// wrapped comparer is created once for each closed generic type.
		/// </summary>
		public class TInvert<T, TOriginal> where TOriginal : IFlatComparer<T>
		{
			private static TOriginal original;
			public static readonly TInvert<T, TOriginal> Instance;
			public int Compare(T t1, T t2) => -original.Compare(t1, t2);
			public bool IsEqual(T t1, T t2) => original.IsEqual(t1, t2);
			/// <summary>
			/// Runs before first access to either static, so Compare never sees an unconstructed
			/// original.
			/// </summary>
			static TInvert()
			{
				Instance = new TInvert<T, TOriginal>();
				original = TConstructor<TOriginal>.Construct();
			}
		}

		public class TComparable<T> : IFlatComparer<T> where T : IComparable<T>, IEquatable<T>
		{
			public static readonly TComparable<T> Instance = new TComparable<T>();
			public int Compare(T t1, T t2) => t1.CompareTo(t2);
			public bool IsEqual(T t1, T t2) => t1.Equals(t2);
		}

		/// <summary>
		/// These empty subclasses add no Instance of their own, so TBool.Instance and the like
		/// resolve to the shared TComparable&lt;T&gt;.Instance of the base type.
		/// </summary>
		public class TBool : TComparable<bool> { }

		public class TByte : TComparable<Byte> { }
		public class TShort : TComparable<short> { }
		public class TInt : TComparable<int> { }
		public class TLong : TComparable<long> { }

		public class TDate : IFlatComparer<Date>
		{
			public static readonly TDate Instance = new TDate();
			public int Compare(Date t1, Date t2) => t1.CompareTo(t2);
			/// <summary>
			/// Equality goes through Date's == operator rather than Equals, so it matches whatever
			/// that operator defines.
			/// </summary>
			public bool IsEqual(Date t1, Date t2) => t1 == t2;
		}

		public class TDateTime : TComparable<DateTime> { }

		public class TDouble : TComparable<double> { }

		public class TFlatType : TComparable<FlatType> { }

		public class TFlatHandle : IFlatComparer<FlatHandle>
		{
			public static readonly TFlatHandle Instance = new TFlatHandle();
			public int Compare(FlatHandle t1, FlatHandle t2)
			{
				TVarView v1 = TVarView.FromHandle(t1);
				TVarView v2 = TVarView.FromHandle(t2);

				// Passes true as the flag of TVarView.CompareTo, so this ordering depends on how
				// the view interprets that flag.
				return v1.CompareTo(v2, true);
			}
			/// <summary>
			/// Equality is defined as Compare returning 0, which keeps it consistent with the
			/// ordering.
			/// </summary>
			public bool IsEqual(FlatHandle t1, FlatHandle t2) => Compare(t1, t2) == 0;
		}

		public class StringCS : IFlatComparer<FlatHandle>
		{
			/// <summary>
			/// The constant is the only difference from StringCI: false here gives case-sensitive
			/// comparison.
			/// </summary>
			private const bool ignoreCase = false;
			public static readonly StringCS Instance = new StringCS();

			public int Compare(FlatHandle h1, FlatHandle h2)
			{
				// Both views are built fresh on every call; nothing is cached between comparisons.
				TStringView v1 = new TStringView(h1);
				TStringView v2 = new TStringView(h2);
				return v1.CompareTo(v2, ignoreCase);
			}

			public bool IsEqual(FlatHandle h1, FlatHandle h2)
			{
				TStringView v1 = new TStringView(h1);
				TStringView v2 = new TStringView(h2);
				return v1.IsEqual(v2, ignoreCase);
			}
		}

		public class StringCI : IFlatComparer<FlatHandle>
		{
			private const bool ignoreCase = true;
			public static readonly StringCI Instance = new StringCI();

			public int Compare(FlatHandle h1, FlatHandle h2)
			{
				TStringView v1 = new TStringView(h1);
				TStringView v2 = new TStringView(h2);
				return v1.CompareTo(v2, ignoreCase);
			}

			public bool IsEqual(FlatHandle h1, FlatHandle h2)
			{
				TStringView v1 = new TStringView(h1);
				TStringView v2 = new TStringView(h2);
				return v1.IsEqual(v2, ignoreCase);
			}
		}

		public class XStringCS : IFlatComparer<FlatHandle, string>
		{
			private const bool ignoreCase = false;
			public static readonly XStringCS Instance = new XStringCS();

			/// <summary>
			/// The left side is a stored handle and the right side a managed string, so this
			/// comparer cannot compare two handles.
			/// </summary>
			public int Compare(FlatHandle h1, string s2)
			{
				TStringView v1 = new TStringView(h1);
				return v1.CompareTo(s2, ignoreCase);
			}

			public bool IsEqual(FlatHandle h1, string s2)
			{
				TStringView v1 = new TStringView(h1);
				return v1.IsEqual(s2, ignoreCase);
			}
		}

		public class XStringCI : IFlatComparer<FlatHandle, string>
		{
			private const bool ignoreCase = true;
			public static readonly XStringCI Instance = new XStringCI();

			public int Compare(FlatHandle h1, string s2)
			{
				TStringView v1 = new TStringView(h1);
				return v1.CompareTo(s2, ignoreCase);
			}

			public bool IsEqual(FlatHandle h1, string s2)
			{
				TStringView v1 = new TStringView(h1);
				return v1.IsEqual(s2, ignoreCase);
			}
		}

		/// <summary>
		/// Orders binary handles through TBlobView, with no case option.
		/// </summary>
		public class Blob : IFlatComparer<FlatHandle>
		{
			public static readonly Blob Instance = new Blob();

			public int Compare(FlatHandle h1, FlatHandle h2)
			{
				TBlobView v1 = new TBlobView(h1);
				TBlobView v2 = new TBlobView(h2);
				return v1.CompareTo(v2);
			}

			public bool IsEqual(FlatHandle h1, FlatHandle h2)
			{
				TBlobView v1 = new TBlobView(h1);
				TBlobView v2 = new TBlobView(h2);
				return v1.IsEqual(v2);
			}
		}

		/// <summary>
		/// Holds comparers as object because each one implements a different generic interface. The
		/// order matters because the lookup returns the first match.
		/// </summary>
		private static readonly List<object> ourComparers;

		static StdComparer()
		{
			ourComparers = new List<object>();
			ourComparers.Add(TComparable<bool>.Instance);
			ourComparers.Add(TComparable<byte>.Instance);
			ourComparers.Add(TComparable<short>.Instance);
			ourComparers.Add(TComparable<int>.Instance);
			ourComparers.Add(TComparable<long>.Instance);
			ourComparers.Add(TDate.Instance);
			ourComparers.Add(TComparable<DateTime>.Instance);
			ourComparers.Add(TComparable<double>.Instance);
			ourComparers.Add(TComparable<FlatType>.Instance);
			// The string and blob comparers are not registered, so a lookup for FlatHandle yields
			// the variant comparer above.
			ourComparers.Add(TFlatHandle.Instance);
		}

		/// <summary>
		/// For example, GetDefaultComparer&lt;int&gt;() reaches TComparable&lt;int&gt;.Instance on
		/// the fourth entry, while GetDefaultComparer&lt;string&gt;() finds nothing and returns
		/// null.
		/// </summary>
		public static IFlatComparer<T> GetDefaultComparer<T>()
		{
			foreach (object obj in ourComparers)
			{
				if (obj is IFlatComparer<T> result)
				{
					return result;
				}
			}

			return null;
		}

		public static DCompare<T> GetDefaultCompare<T>()
		{
			IFlatComparer<T> comparer = GetDefaultComparer<T>();
			if (comparer == null)
			{
				return null;
			}

			// Converts the method group into a delegate bound to the registered singleton.
			return comparer.Compare;
		}
	}
}
