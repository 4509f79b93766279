/*
 * Attribute on a field storing a Min and a Max as plain objects, kept as given and never compared
 * here.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	[AttributeUsage(AttributeTargets.Field)]
	public class ValidRangeAttribute : Attribute {
		public readonly object Min;
		public readonly object Max;

		public ValidRangeAttribute(object min, object max) {
			this.Min = min;
			this.Max = max;
		}
	}
}
