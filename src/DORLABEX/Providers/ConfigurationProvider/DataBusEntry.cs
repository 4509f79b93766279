using DORLABEX.Base;

namespace DORLABEX.Providers.ConfigurationProvider
{
    /// <summary>
    /// Service numbers of the configuration provider's ServiceMethods: each is the user type of the
    /// request record the method serves.
    /// </summary>
    public enum DataBusEntry
    {
        ReadFile = EUserType.XLReadFileConfiguration,
        CreateFile = EUserType.XLCreateFileConfiguration,
        UpdateFile = EUserType.XLUpdateFileConfiguration,
        FileExists = EUserType.XLExistsFileConfiguration,
        UpdateZephyrConfiguration = EUserType.XLUpdateZephyrSettings,
    }
}
