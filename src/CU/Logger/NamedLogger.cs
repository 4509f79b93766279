using System;

namespace CU.Logger
{
	/// <summary>
	/// A logger whose lines carry its name, written to the process log (Log).
	/// </summary>
	public class NamedLogger
	{
		public NamedLogger(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public void LogException(Exception ex)
		{
			Log.Write(Name, ex?.ToString());
		}
	}

	/// <summary>
	/// The process's logger for code that has no logger of its own.
	/// </summary>
	public static class DefaultLogger
	{
		public static readonly NamedLogger Instance = new NamedLogger("Default");
	}
}
