namespace CommonUtility
{
    /// <summary>
    /// The init parameters of the current session, set by the kit on each login and read by the data
    /// downloaders (flags such as fsml_rsp_encryption).
    /// </summary>
    public static class SessionProperties
    {
        public static JavaProperties InitialProperties { get; set; }
    }
}
