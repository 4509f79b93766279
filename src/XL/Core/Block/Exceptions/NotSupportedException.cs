/*
 * Library exception derived from System.NotSupportedException, so handlers for that type catch it;
 * only this assembly constructs it.
 */
using System;

namespace XL.Core.Block.Exceptions
{
    public class NotSupportedException : System.NotSupportedException
    {
        internal NotSupportedException(string message) : base(message) {}
    }
}
