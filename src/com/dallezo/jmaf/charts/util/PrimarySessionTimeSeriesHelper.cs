namespace com.dallezo.jmaf.charts.util
{
	/// <summary>
	/// Names shared by the series that walk primary trading sessions.
	/// </summary>
	public static class PrimarySessionTimeSeriesHelper
	{
		/// <summary>Series status codes (StatusListener_Fields) by what they mean for the data held.</summary>
		public static class ServerStatus
		{
			/// <summary>The requested bars have arrived.</summary>
			public const int Loaded = StatusListener_Fields.OK;
		}
	}
}
