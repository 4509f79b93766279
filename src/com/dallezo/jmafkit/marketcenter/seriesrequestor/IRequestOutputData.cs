namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    /// <summary>
    /// What a request preparator produces for one series request (e.g. the packet to send).
    /// </summary>
    public interface IRequestOutputData
    {
    }
}
