/*
 * Describes a named function with a parameter-count range that builds an expression node from
 * argument nodes.
 */
namespace UI.Common.Data.Interfaces
{
	public interface IExpFunction
	{
		string Name { get; }
		int MinParameters { get; }
		int MaxParameters { get; }
		IExpNode Create(params IExpNode[] parameters);
	}
}
