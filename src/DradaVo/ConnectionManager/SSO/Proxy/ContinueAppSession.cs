namespace DradaVo.ConnectionManager.SSO.Proxy
{
    // same result structure
    public class ContinueAppSession : StartedAppSession
    {
    }
}
