/*
 * Describes a factory that turns expression text into a node and also exposes a function set.
 */
namespace UI.Common.Data.Interfaces
{
	public interface IExpNodeFactory
	{
		IExpFunctionSet Functions { get; }
		IExpNode BuildExpression(string expression);
	}
}
