using System;

namespace UI.Common.Exceptions
{
    /// <summary>Thrown when a parser buffer is used before it holds a string.</summary>
    public class NotInitializedException : InvalidOperationException
    {
        public NotInitializedException() : base("The parser buffer is not initialized.") { }
    }

    /// <summary>Thrown when a parser buffer is moved to a position outside its string.</summary>
    public class InvalidBookmarkException : ArgumentOutOfRangeException
    {
        public InvalidBookmarkException() : base("pos", "The position is outside the parsed string.") { }
    }
}
