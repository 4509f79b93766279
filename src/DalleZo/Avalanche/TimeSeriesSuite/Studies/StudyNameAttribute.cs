/*
 * Attribute giving a class a short and a long name; AllowMultiple = false permits at most one per
 * class.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class StudyNameAttribute : Attribute {
		public readonly string ShortName = null;
		public readonly string LongName = null;

		public StudyNameAttribute(string shortName, string longName) {
			this.ShortName = shortName;
			this.LongName = longName;
		}
	}
}
