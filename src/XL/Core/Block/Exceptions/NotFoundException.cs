/*
 * Library exception with an internal constructor; it derives from NullReferenceException, so
 * handlers for that type also catch it.
 */
using System;

namespace XL.Core.Block.Exceptions
{
    public class NotFoundException : NullReferenceException
    {
        internal NotFoundException(string message) : base(message) { }
    }
}
