/*
 * Tags where ServerInfo settings came from; ServerInfoConfigurationManager assigns
 * ZeroConfiguration.
 */
namespace DORLABEX.ConnectionManager.ServerInfoConfigurations
{
    public enum ServerInfoConfigurationSource
    {
        WebFile,
        ZeroConfiguration,
        LocalFile
    }
}
