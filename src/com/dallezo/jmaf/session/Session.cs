/*
 * Named session that declares Dispose directly, without IDisposable, so a variable typed Session
 * can't go in a using statement.
 */
namespace com.dallezo.jmaf.session {
    public interface Session {
        string Name { get; }
        void Dispose();
    }
}
