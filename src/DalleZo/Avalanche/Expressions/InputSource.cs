/*
 * Supplies input one read result at a time through ReadNext.
 */
namespace DalleZo.Avalanche.Expressions
{
	public interface InputSource
	{
		ReadResult ReadNext();
	}
}
