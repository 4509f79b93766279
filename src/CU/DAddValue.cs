/*
 * Callback that receives one item of type T to be added.
 */
namespace CU
{
    public delegate void DAddValue<T>(T item);
}
