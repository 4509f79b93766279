namespace RtdLibCLR
{
    /// <summary>
    /// The symbol auto-suggest service of the native RTD library (RtdLibCLR.RtdAutosuggest), created
    /// through RtdLibProxy.Factory.CreateAutosuggest. No caller uses a member of it yet.
    /// </summary>
    public interface IRtdAutosuggest
    {
    }
}
