namespace ICE.Launcher.Common.TraceLogger
{
    /// <summary>
    /// The launcher's trace log: Init names the log file, the rest write one message at a level.
    /// </summary>
    public interface ILogger
    {
        void Init(string fileName);

        void Info(string message);

        void Info(string messagePattern, params string[] values);

        void Warn(string message);

        void Warn(string messagePattern, params string[] values);

        void Error(string message);

        void Error(string messagePattern, params string[] values);
    }
}
