using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	/// <summary>
	/// General exception for study language objects.
	/// </summary>
	public class StudyLanguageException : Exception
	{
		private SourceLocation myLocation;

		/// <summary>
		/// Every study language error carries the source location it refers to, so it can be
		/// reported against the script text.
		/// </summary>
		public StudyLanguageException(string message, SourceLocation location) : base(message)
		{
			myLocation = location;
		}

		public SourceLocation Location
		{
			get { return myLocation; }
		}
	}

	/// <summary>
	/// Source code parsing problem.
	/// </summary>
	public class ParseException : StudyLanguageException
	{
		public ParseException(string message, SourceLocation location) : base(message, location)
		{
		}
	}

	/// <summary>
	/// This exception is thrown during compilation, e.g. when a value is assigned
	/// to a wrong type of variable. (User mistake, nothing to do with program errors.)
	/// </summary>
	public class CompileException : StudyLanguageException
	{
		/// <summary>
		/// A CompileException reports a mistake in the script source, not a fault in the compiler
		/// itself.
		/// </summary>
		public CompileException(string message, SourceLocation location) : base(message, location)
		{
		}
	}
}
