/*
 * Defines the ValueChanged callback of IValue, which receives the value that changed.
 */
namespace UI.Common.Data.Interfaces
{
    public delegate void NotifyValueChangedDelegate(IValue expression);
}
