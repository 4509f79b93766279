/*
 * Declares a parser whose parameterless Parse call returns one ExpUnit.
 */
namespace UI.Common.Data
{
	public interface IExpUnitParser
	{
		ExpUnit Parse();
	}
}
