/*
 * Describes a token with settable definition text, an index and a position.
 */
namespace UI.Common.Data.Interfaces
{
	public interface IExpToken
	{
		string Definition { get; set; }
		int Index { get; set; }
		int Position { get; set; }
	}
}
