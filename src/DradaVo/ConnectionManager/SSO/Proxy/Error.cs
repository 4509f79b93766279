/*
 * Reply error object; ToString returns null when both fields are null, which leaves the handler's
 * Error blank.
 */
namespace DradaVo.ConnectionManager.SSO.Proxy
{
    public class Error
    {
        public string code { get; set; }
        public string message { get; set; }
        public override string ToString()
        {
            return code == null && message == null ? null : string.Format("Error: {0} [code: {1}]", message, code);
        }
    }
}
