using System;
using System.Diagnostics;

namespace CU.Logger
{
	/// <summary>
	/// Tree-shaped log writer: lines are indented by the blocks that are open.
	/// </summary>
	public interface ITreeWriter
	{
		void Write(string s);
		IDisposable GetAutoBlock(string title);
	}

	/// <summary>
	/// Process log. Lines go to the trace listeners that ProcLogger sets up; GetAutoBlock indents
	/// the lines written until the block is disposed.
	/// </summary>
	public static class Log
	{
		private static readonly object ourLock = new object();

		public static void Write(string s)
		{
			lock (ourLock) Trace.WriteLine(s);
		}

		public static void Write(string name, string value)
		{
			Write(name + ": " + value);
		}

		public static void Write(Exception ex)
		{
			Write(ex?.ToString());
		}

		public static IDisposable GetAutoBlock(string title)
		{
			return new TAutoBlock(title, null);
		}

		/// <summary>
		/// endTitle is written when the block closes.
		/// </summary>
		public static IDisposable GetAutoBlock(string title, string endTitle)
		{
			return new TAutoBlock(title, endTitle);
		}

		private class TAutoBlock : IDisposable
		{
			private bool myDisposed;
			private readonly string myEndTitle;

			public TAutoBlock(string title, string endTitle)
			{
				myEndTitle = endTitle;
				lock (ourLock) {
					Trace.WriteLine(title);
					Trace.Indent();
				}
			}

			public void Dispose()
			{
				if (myDisposed) return;
				myDisposed = true;
				lock (ourLock) {
					Trace.Unindent();
					if (myEndTitle != null)
						Trace.WriteLine(myEndTitle);
				}
			}
		}
	}

	/// <summary>
	/// Log lines written only by debug builds.
	/// </summary>
	public static class LogDebug
	{
		[Conditional("DEBUG")]
		public static void Write(Exception ex)
		{
			Log.Write(ex);
		}
	}

	/// <summary>
	/// Where the process log goes: the console, or a file.
	/// </summary>
	public static class ProcLogger
	{
		public static void InitConsoleListener()
		{
			Trace.Listeners.Add(new ConsoleTraceListener());
			Trace.AutoFlush = true;
		}

		public static void InitFileListener(string filePath)
		{
			Trace.Listeners.Add(new TextWriterTraceListener(filePath));
			Trace.AutoFlush = true;
		}
	}
}
