using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
	/// <summary>
	/// A flag attribute on a study field.  
	/// Indicates that the field helps identify this study instance 
	/// from others of the same type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class HelpsIdentifyStudyAttribute : Attribute {
		public HelpsIdentifyStudyAttribute() {}
	}
}
