/*
 * Wraps a managed object as a flat value. Building it from a FlatPtr or FlatHandle resolves a
 * converter for that block and reads the object back. AllocPtr, AllocHandle and ToArrayItem
 * resolve a converter from the held object and write it out.
 */
namespace CU.ShMem
{
	public struct TObjValue : IFlatValue
	{
		public static implicit operator TObjValue(FlatPtr ptr) => new TObjValue(ptr);
		public static implicit operator TObjValue(FlatHandle h) => new TObjValue(h);

		public bool IsNullable => true;
		public bool IsNull => ObjValue == null;



		public TObjValue(object value) => ObjValue = value;
		public TObjValue(FlatPtr ptr) => ObjValue = FlatConverter.SafeResolve(ptr).FromPtr(ptr);
		public TObjValue(FlatHandle h) => ObjValue = FlatConverter.SafeResolve(h).FromHandle(h);

		IFlatConverter SafeConverter => FlatConverter.SafeResolve(ObjValue);

		public FlatPtr AllocPtr() => SafeConverter.AllocPtr(ObjValue);

		public FlatHandle AllocHandle() => AllocPtr().Handle;

		public TX ToArrayItem<TX>() where TX : unmanaged => SafeConverter.ToArrayItem<TX>(ObjValue);

		public object ObjValue { get; private set; }
	}
}
