/*
 * Declares a disposal callback and an interface exposing it as an event.
 */
using System;
namespace DalleZo.Avalanche
{
    public delegate void Disposed(System.IDisposable obj);
    public interface IDisposeSignal
    {
        event Disposed Disposed;
    }
}
