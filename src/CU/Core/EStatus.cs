namespace CU.Core
{
	/// <summary>
	/// Status of an operation.
	/// </summary>
	public enum EStatus
	{
		/// <summary>
		/// Life cycle of an operation: Idle before start, Pending while running, then Fulfilled or
		/// Rejected.
		/// </summary>
		Idle,
		Pending,
		Fulfilled,
		Rejected,
	}
}
