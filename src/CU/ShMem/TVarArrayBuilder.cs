namespace CU.ShMem
{
    /// <summary>
    /// Builds a var array (an array of handles) from flat child objects: slot i holds child i's
    /// handle, rebuilt when a child changes.
    /// </summary>
    public class TVarArrayBuilder<TChild> : TFlatParent<TChild> where TChild : IFlatObject
    {
        public TVarArrayBuilder(ushort userID = 0, bool ownsChildren = true)
            : base(userID, ownsChildren)
        {
        }

        public FlatPtr FlatPtr => PeekPtr();
        public FlatHandle FlatHandle => GetHandle(false);

        public FlatHandle GetHandleAt(uint index) => GetVarArrayView().GetHandleAt(index);
        public TVarArrayView GetVarArrayViewAt(uint index) => new TVarArrayView(GetHandleAt(index));
    }

    /// <summary>
    /// A var array of any flat objects.
    /// </summary>
    public class VarArrayBuilder : TVarArrayBuilder<IFlatObject>
    {
        public VarArrayBuilder(ushort userID = 0, bool ownsChildren = true)
            : base(userID, ownsChildren)
        {
        }
    }
}
