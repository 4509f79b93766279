/*
 * Caches per-type reflection facts for T and offers null checks, conditional disposal and lenient
 * static property lookup.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CU
{
	public static class ReflectionUtil<T> {
		public static readonly Type SystemType;
		public static readonly bool IsNullable;
		static ReflectionUtil() {
			// Only classes and interfaces count as nullable, so IsNull is false for every struct,
			// Nullable<T> included.
			SystemType = typeof(T); IsNullable = SystemType.IsClass || SystemType.IsInterface;
		}
		public static bool IsNull(T value) => IsNullable && value == null;
		public static bool ImplementsInterface<TInterface>() => typeof(TInterface).IsAssignableFrom(typeof(T));
		public static bool IsDisposable => ImplementsInterface<IDisposable>();
		public static void DisposeIfDisposable(ref T value) {
			if (IsNull(value)) return;
			if(value is IDisposable disposable) disposable.Dispose();
			// Reference-type variables are reset to null after disposal; struct values are left as
			// they were.
			if (IsNullable) value = default(T);
		}

		public static TValue SafeGetStaticPropertyValue<TValue>(string name) {
			var obj = SafeGetStaticPropertyValue(name);
			if (obj is TValue value) return value;
			else return default(TValue);
		}

		/// <summary>
		/// Any exception, including the one raised when no property has that name, is turned into
		/// null.
		/// </summary>
		public static object SafeGetStaticPropertyValue(string name) { try { return GetStaticPropertyValue(name); } catch { return null; } }
		public static object GetStaticPropertyValue(string name) => SystemType.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
	}
}
