/*
 * Callback signature that receives a single object and returns nothing.
 */
namespace DalleZo.Avalanche.Expressions
{
	public delegate void FreeObjectFunction(object o);
}
