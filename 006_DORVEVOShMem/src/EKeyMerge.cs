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
        Intersection
    }
}
