/*
 * Empty result type for the endAppSession reply; its contents are ignored.
 */
namespace DradaVo.ConnectionManager.SSO.Proxy
{
    public class EndedAppSession
    {
    }
}
