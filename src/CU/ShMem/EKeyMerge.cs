namespace CU.ShMem
{
    /// <summary>
    /// Says how the key sets of merged tables combine.
    /// </summary>
    public enum EKeyMerge
    {
        External,
        Leftmost,
        Union,
        Intersection,
        /// <summary>Keys are left as they are.</summary>
        None,

        // The same modes under the names the reply builders use.
        Base = Leftmost,
        Any = Union,
        Outer = Union,
        All = Intersection,
        Inner = Intersection,
        FirstInter = Intersection
    }
}
