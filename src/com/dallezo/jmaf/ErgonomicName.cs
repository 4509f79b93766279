/*
 * Short and long display names with listeners, status reporting and disposal. Clone returns an
 * untyped object, so callers must cast the result.
 */
using System;

namespace com.dallezo.jmaf {
    public interface ErgonomicName : IDisposable, StatusSource {
        string ShortName { get; }
        string LongName { get; }
        void AddErgonomicNameListener(ErgonomicNameListener listener);
        void RemoveErgonomicNameListener(ErgonomicNameListener listener);
        object Clone();
    }
}
