namespace CommonUtility
{
    /// <summary>
    /// The return code a plug-in request's callback gets.
    /// </summary>
    public enum EPluginReturnCodes
    {
        Success = 0,
    }
}
