using System;

namespace CU.Core {

internal class ThreadUtil {
    private System.Threading.ThreadLocal<int> myLocal = new System.Threading.ThreadLocal<int>();
}

/*
    Thread static singleton
    If the singleton instance is marked with the ThreadStatic attribute, then each thread gets its own private copy of the singleton instance. 
*/
public static class ThreadSingleton<T> {
    /// <summary>
    /// ThreadStatic fields start as default on every thread, and their initializers would run only
    /// on the first thread.
    /// </summary>
    [ThreadStatic] private static T ourInstance;

    /// <summary>
    /// note: ourIsConstructed is needed to determine whether thread's singleton exists or not
    /// as we can not test it for null like single-thread singleton
    /// </summary>
    [ThreadStatic] private static bool ourIsConstructed;
    public static bool IsConstructed { get { return ourIsConstructed; } }

    public static T Peek() { return ourInstance; }

    /// <summary>
    /// Returns default(T) when construction failed, because Construct's result is ignored here.
    /// </summary>
    public static T Get(Func<T> dConstruct) {
        Construct(dConstruct);
        return ourInstance;
    }

    /// <summary>
    /// Construct thread's specific singleton on this thread
    /// returns false only if neither a delegate is set nor a default constructor exists
    /// </summary>
    public static bool Construct(Func<T> dConstruct = null) {
        // A failed attempt leaves the flag false, so the next call tries again.
        if (!ourIsConstructed) {
            ourIsConstructed = tryConstructInstance(dConstruct, out ourInstance);
        }
        return ourIsConstructed;
    }

    private static bool tryConstructInstance(Func<T> dConstruct, out T instance) {
        // The delegate takes precedence over the default constructor even when both are available.
        if (dConstruct != null) { // try delegate first
            instance = dConstruct();
            return true;
        }

        if (TConstructor<T>.CanConstruct) { // try object's default constructor 
            instance = TConstructor<T>.Construct();
            return true;
        }

        // nor constructor nor creator is provided
        DebugUtil.Failed(string.Format("{0}: no construction callback provided and no default constructor exists", typeof(T).Name));
        instance = default(T);
        return false;
    }
}

} // namespace CU.Core
