/*
 * Reply envelope in which result holds the typed payload and error holds the failure; either may
 * be null.
 */
namespace DradaVo.ConnectionManager.SSO.Proxy
{
    public class Response<T> where T : class
    {
        public T result { get; set; }
        public Error error { get; set; }
    }
}
