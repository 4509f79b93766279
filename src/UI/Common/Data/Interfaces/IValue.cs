/*
 * Describes a disposable value with a settable long handle, an untyped value, a creation string, a
 * disposed flag and a ValueChanged event.
 */
using System;

namespace UI.Common.Data.Interfaces
{
    public interface IValue : IDisposable
    {
        event NotifyValueChangedDelegate ValueChanged;
        long GetHandle();
        void SetHandle(long handle);
        object GetValue();
        string GetCreationString();
        bool IsDisposed { get; }
    }
}
