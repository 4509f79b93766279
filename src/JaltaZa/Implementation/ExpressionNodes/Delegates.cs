/*
 * Three delegate signatures: a parameterless callback, one taking an object sender and one taking
 * an IRefCounted sender.
 */
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public delegate void FunctionCalculationNeeded();
    public delegate void DisposingEventHandler(object sender);
    public delegate void ReferenceZeroEventHandler(IRefCounted sender);
}
