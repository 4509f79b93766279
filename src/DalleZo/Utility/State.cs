/*
 * Abstract base for state objects, deriving from CommonUtility.Param.
 */
namespace DalleZo.Utility
{
	public abstract class State : CommonUtility.Param
	{
		protected State()
		{
		}
	}
}
