namespace CU.Core
{
	/// <summary>
	/// Lockable writer 
	/// </summary>
	public interface ICoreWriter
	{
		#region public methods
		/// <summary>
		/// Writes go between BeginWrite and EndWrite.
		/// </summary>
		void BeginWrite();
		void EndWrite();
		#endregion
	}
}
