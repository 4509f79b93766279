using System;


namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	/// <summary>
	/// An attribute that marks the default value of a field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DefaultValueAttribute : Attribute {
		/// <summary>
		/// Default value stored as given, without type conversion.
		/// </summary>
		public readonly object Value;

		public DefaultValueAttribute(object val) {
			this.Value = val;
		}
	}
}
