using CU.ShMem;

namespace XL.Rtd
{
	/// <summary>
	/// Topic whose value is always the fixed error text, also held in shared memory so it can be
	/// handed out as a handle.
	/// </summary>
	internal class RtdTopic_Error: RtdTopicBase
	{
		private string myErrorText;
		private TString myShMemValue = new();

		public static IRtdTopic Construct(IRtdTopicManager parent, int topicID, string errorText)
		{
			return new RtdTopic_Error(parent, topicID, errorText);
		}

		public RtdTopic_Error(IRtdTopicManager parent, int topicID, string errorText)
         	:base(parent, topicID)
		{
			myErrorText = errorText;
         	// The text is written once here; the shared-memory copy is freed in Dispose after the
         	// base topic. The change is raised so that the text reaches the cell whatever the
         	// publisher's status.
         	myShMemValue.Value = errorText;
         	FireChanged();
		}

		public override void Dispose()
		{
			base.Dispose();
			myShMemValue.Dispose();
		}

		protected override object getValue() => myErrorText;
		protected override FlatHandle getValueHandle(bool addRef) => myShMemValue.GetHandle(addRef);
	}
}
