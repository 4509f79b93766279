/*
 * Has two members, Up and Down; Up comes first and so is the default value zero.
 */
namespace UI.Common.Data
{
	public enum RNType
	{
		Up,
		Down
	}
}
