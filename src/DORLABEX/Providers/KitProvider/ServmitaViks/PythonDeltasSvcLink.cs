/*
 * Does all its work in the constructor and flushes exactly one reply: with no field names it
 * replies with an error text, otherwise it passes the fields, reset flag and process ID to the
 * shared tracker and appends the deltas it returns.
 */
using CU.ShMem;
using DORLABEX.Base.Quotes;
using DORLABEX.Providers.KitProvider.Utility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Returns the pending update deltas for the requested fields, for the given process.
    /// </summary>
    public class PythonDeltasSvcLink : PythonDeltasSvcLinkBase
    {

        public PythonDeltasSvcLink(NodeSvcLink link) : base(link)
        {
            if (RqView.FieldNames.Count == 0)
            {
                ReplyBuilder.Append("Error: No fields specified");
                FlushReply();
                return;
            }

            string[] result = PythonUpdatesTracker.Instance.GetDeltas(RqView.FieldNames.GetStringArray(), RqView.Reset.Value, RqView.ProcessID.Value);
            // An empty delta array still appends one empty string rather than leaving the reply
            // without entries.
            if (result.Length == 0)
                ReplyBuilder.Append("");
            else
                ReplyBuilder.AppendRange(result);

            FlushReply();
        }
    }
}
