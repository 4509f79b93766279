namespace WeldeFen
{
    /// <summary>
    /// Enumeration with the different Enablements
    /// </summary>
    [System.Flags]
    public enum Enablements
    {
        /// <summary>
        /// Values combine bitwise, e.g. CS | IPA = 6.
        /// </summary>
        None = 0,
        ELJ = 1,
        CS = 2,
        IPA = 4,
        VALLARIA = 8,
        OnlyLite = 16,
        VBA = 32,
    }

}
