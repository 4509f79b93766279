/*
 * Declares an expression value that is reference counted and disposable, exposes its value untyped
 * through ObjValue or typed through Value, carries an error flag with text, and raises Changed
 * with itself as the argument.
 */
using System;

namespace CU.Core.Exp
{
    public interface IExpValue : IExpToken, ICoreRefCounted, IDisposable
    {
        Type     ValueType { get; }
        bool     IsConst   { get; }
        object   ObjValue  { get; }
        bool     IsError   { get; }
        string   ErrorText { get; }
        event Action<IExpValue> Changed;

    } // end of interface IExpValue

    public interface IExpValueT<TValue> : IExpValue
    {
        TValue Value { get; }
    }
} // end of namespace CU.Core.Exp
