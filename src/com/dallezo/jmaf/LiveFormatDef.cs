/*
 * Wraps a FormatDefinition with status reporting, disposal and update listeners. Clone returns
 * object, so callers must cast the result.
 */
using com.dallezo.jmaf.util;
using System;

namespace com.dallezo.jmaf {

    public interface LiveFormatDef : StatusSource, IDisposable {
        FormatDefinition FormatDefinition { get; }
        void AddFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener);
        void RemoveFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener);
        object Clone();
    }
}
