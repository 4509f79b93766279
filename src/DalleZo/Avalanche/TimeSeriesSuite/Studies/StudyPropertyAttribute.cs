/*
 * Attribute attaching one name string to a field; at most one per field is allowed.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class StudyPropertyAttribute : Attribute {
		public readonly string Name = "";

		public StudyPropertyAttribute(string name) {
			this.Name = name;
		}
	}
}
