namespace DORLABEX.Common
{
    /// <summary>
    /// Display null/Empty if no data was found for a specific symbol and field 
    /// </summary>
    public enum ENullDisplayOption
    {
        /// <summary>
        /// Blank is zero, so it is the default for an unset field of this type.
        /// </summary>
        Blank = 0,
        NA = 1,
        Zero = 2
    }
}
