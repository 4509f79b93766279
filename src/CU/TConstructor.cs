/*
 * Caches the constructor of T whose parameters match the given type arguments, once per closed
 * generic type, then creates instances through it by reflection. CanConstruct reports whether such
 * a constructor was found. Construct invokes it directly and lets failures propagate, while
 * TryConstruct checks first, reports any thrown exception through DebugUtil and hands back
 * default(T).
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CU
{
	public class TConstructor<T> {
		private static ConstructorInfo ourConstructorInfo;
		public static bool CanConstruct => ourConstructorInfo != null;
		public static T Construct() => (T)ourConstructorInfo.Invoke(null);
		public static bool TryConstruct(out T item) {
			if (!CanConstruct) { item = default(T); return false; }
			// Exceptions thrown inside the constructor arrive wrapped by Invoke, so the reported
			// exception is the reflection wrapper.
			try { item = Construct(); return true; } catch (Exception ex) { Core.DebugUtil.ReportException(ex); item = default(T); return false; }
		}
		static TConstructor() {
			// GetConstructor with Type.EmptyTypes finds only a public parameterless instance
			// constructor; when there is none, null is stored and CanConstruct stays false.
			ourConstructorInfo = typeof(T).GetConstructor(Type.EmptyTypes);
		}

	}
	public class TConstructor<T, TParam> {
		private static ConstructorInfo ourConstructorInfo;
		public static bool CanConstruct => ourConstructorInfo != null;
		/// <summary>
		/// Arguments are boxed into an object array in declaration order, matching the parameter
		/// types looked up in the static constructor.
		/// </summary>
		public static T Construct(TParam p) => (T)ourConstructorInfo.Invoke(new object[] { p });
		public static bool TryConstruct(out T item, TParam p) {
			if (!CanConstruct) { item = default(T); return false; }
			try { item = Construct(p); return true; } catch (Exception ex) { Core.DebugUtil.ReportException(ex); item = default(T); return false; }
		}
		static TConstructor() {
			ourConstructorInfo = typeof(T).GetConstructor( new Type[] {typeof(TParam) });
		}
	}

	public class TConstructor<T, TParam1, TParam2> {
		private static ConstructorInfo ourConstructorInfo;
		public static bool CanConstruct => ourConstructorInfo != null;
		public static T Construct(TParam1 p1, TParam2 p2) => (T)ourConstructorInfo.Invoke(new object[] { p1, p2 });
		public static bool TryConstruct(out T item, TParam1 p1, TParam2 p2) {
			if (!CanConstruct) { item = default(T); return false; }
			try { item = Construct(p1, p2); return true; } catch (Exception ex) { Core.DebugUtil.ReportException(ex); item = default(T); return false; }
		}
		static TConstructor() {
			ourConstructorInfo = typeof(T).GetConstructor(new Type[] { typeof(TParam1), typeof(TParam2)});
		}
	}
	public class TConstructor<T, TParam1, TParam2, TParam3> {
		private static ConstructorInfo ourConstructorInfo;
		public static bool CanConstruct => ourConstructorInfo != null;
		public static T Construct(TParam1 p1, TParam2 p2, TParam3 p3) => (T)ourConstructorInfo.Invoke(new object[] { p1, p2, p3 });
		public static bool TryConstruct(out T item, TParam1 p1, TParam2 p2, TParam3 p3) {
			if (!CanConstruct) { item = default(T); return false; }
			try { item = Construct(p1, p2, p3); return true; } catch (Exception ex) { Core.DebugUtil.ReportException(ex); item = default(T); return false; }
		}
		static TConstructor() {
			ourConstructorInfo = typeof(T).GetConstructor(new Type[] { typeof(TParam1), typeof(TParam2), typeof(TParam3) });
		}
	}
}
