/*
 * Holds one value of type T and raises Changed on every setValue, even when the new value equals
 * the old one; derived classes decide when to set it.
 */
using System;

namespace CU.Core
{
    public class CoreValueWatcherBase<T> : ICoreValueWatcher<T>
    {
        private T myValue;
        public Type ValueType { get { return typeof(T); } }
        public static bool IsNullable { get { return ReflectionUtil<T>.IsNullable; } }
        /// <summary>
        /// Always false for a non-nullable T, so the null test is skipped.
        /// </summary>
        public bool IsNull { get { return IsNullable && (myValue == null); } }
        public T Value { get { return myValue; } }
        public object ObjValue { get { return myValue; } }

        protected void setValue(T value)
        {
            myValue = value;
            fireChanged();
        }

        public event Action<ICoreValueWatcher<T>> Changed;
        protected void fireChanged()
        {
            Changed?.Invoke(this);
        }
    }
}
