/*
 * Generic wrapper that exposes a single typed result value.
 */
namespace DradaVo.ConnectionManager.SSO.Proxy
{
    public class Result<T>
    {
        public T result { get; set; }
    }
}
