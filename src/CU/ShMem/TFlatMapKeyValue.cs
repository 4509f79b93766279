/*
 * Key-value map whose key and value each serve as item, view and converted type.
 */
namespace CU.ShMem {
	public class TFlatMap<TKey, TValue>: TFlatMap<TKey, TKey, TKey, TValue, TValue, TValue> 
		where TKey: unmanaged where TValue: unmanaged {
		
	}
}
