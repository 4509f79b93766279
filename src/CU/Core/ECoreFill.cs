namespace CU.Core
{
	/// <summary>
	/// Filling mode of missing values.
	/// </summary>
	public enum ECoreFill
	{
		None,
		/// <summary>
		/// Ways to fill gaps in a series of values.
		/// </summary>
		Forward,
		Backwards,
		End,
		Interpolate,
	}
}
