/*
 * Adds clearing, and a flag that reports a failed load, to text loading and saving.
 */
namespace CU.Core
{
	/// <summary>
	/// Tokens
	/// </summary>
	public interface IStrLoadSaveExt : IStrLoadSave
	{
		#region public methods
		void	Clear();
		bool	WasLoadError	{ get; }
		#endregion
	}

}
