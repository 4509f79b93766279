/*
 * Sink contract: a logging flag, clearing, and appending one or many lines.
 */
namespace DradaVo.Core.Logging
{
    public interface ILogTarget
    {
        bool IsLogging { get; }
        void Clear();
        void Append(string line);
        void Append(string[] lines);
    }


}
