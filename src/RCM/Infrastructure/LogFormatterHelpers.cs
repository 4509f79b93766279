namespace RCM.Infrastructure
{
    /// <summary>
    /// Shared bits of the loggable-object formatting (LoggableObjectHelpers).
    /// </summary>
    public static class LogFormatterHelpers
    {
        /// <summary>The text logged for a member whose value is null.</summary>
        public const string NullString = "<null>";
    }
}
