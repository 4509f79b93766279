/*
 * Fallback topic that always shows the fixed text "Unknown topic", both as a plain value and
 * through a shared-memory string handle.
 */
using CU.ShMem;

namespace XL.Rtd
{
    class RtdTopic_Unknown : RtdTopicBase
    {
        const string CommonValue = "Unknown topic";
        TString myShMemValue = new TString(CommonValue);

        public RtdTopic_Unknown(IRtdTopicManager parent, int topicID, string[] topicArgs)
            : base(parent, topicID)
        {
            // Signalled at once so the fixed text appears without waiting for any update.
            FireChanged();
        }

        public override void Dispose()
        {
            base.Dispose();
            myShMemValue.Dispose();
        }

        protected override object getValue()
        {
            return CommonValue;
        }

        protected override FlatHandle getValueHandle(bool addRef)
        {
            return myShMemValue.GetHandle(addRef);
        }
    }
}
