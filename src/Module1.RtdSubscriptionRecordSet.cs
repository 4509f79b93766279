internal unsafe partial class Module1
{
    /// <summary>
    /// Runs dqd on c and returns c; dgz and dha both run dqk.
    /// </summary>
    internal static unsafe RtdSubscriptionRecordSet* dgy(RtdSubscriptionRecordSet* c) {
        dqd((std.it*)c);
        return c;
    }

    internal static unsafe void dgz(RtdSubscriptionRecordSet* c) {
        dqk((std.ka*)c);
    }

    internal static unsafe void dha(std.it* c) {
        dqk((std.ka*)c);
    }
}
