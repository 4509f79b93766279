using System;

namespace CommonUtility
{
    /// <summary>
    /// Thrown when an object is used before what it works on has been set (a parser without a buffer).
    /// </summary>
    public class NotInitializedException : InvalidOperationException
    {
        public NotInitializedException()
            : base("The object is not initialized.")
        {
        }

        public NotInitializedException(string message)
            : base(message)
        {
        }
    }
}
