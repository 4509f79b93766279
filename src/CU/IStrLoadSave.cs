namespace CU
{
	/// <summary>
	/// An object that loads itself from text and saves itself as text.
	/// </summary>
	public interface IStrLoadSave	: IStrLoad, IStrSave
	{
	}
}
