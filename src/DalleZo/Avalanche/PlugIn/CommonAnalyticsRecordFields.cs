using DalleZo.Avalanche.RecordSuite;

namespace DalleZo.Avalanche.PlugIn
{
	/// <summary>
	/// Fields every analytics record has besides its model's outputs: the model signature with
	/// its parameters ("MyAnalytics(10,125)") and the full record signature with the symbol
	/// ("XXU2005[MyAnalytics(10,125)]").
	/// </summary>
	public static class CommonAnalyticsRecordFields
	{
		public readonly static RecordField ANALYTICS_NAME = new RecordField("Analytics Name", "Analytics", typeof(string));
		public readonly static RecordField ANALYTICS_SIGNATURE = new RecordField("Analytics Signature", "Signature", typeof(string));

		public static RecordField[] AsArray()
		{
			return new RecordField[] { ANALYTICS_NAME, ANALYTICS_SIGNATURE };
		}
	}
}
