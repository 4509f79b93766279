/*
 * Enumerates four possible sources for server information configuration.
 */
namespace ServerInfoConfigurations
{
    public enum ServerInfoConfigurationSource
    {
        WebFile,
        ZeroConfiguration,
        LocalFile,
        ForcedLocalFile
    }
}
