using DORLABEX.Base;

namespace DORLABEX.Providers.FileProvider
{
    /// <summary>
    /// Service numbers of the file providers' ServiceMethods: each is the user type of the request
    /// record the method serves.
    /// </summary>
    public enum AdmServiceId
    {
        ProviderFileReadFile = EUserType.XLReadFile,
        ProviderFileCreateFile = EUserType.XLCreateFile,
        ProviderFileUpdateFile = EUserType.XLUpdateFile,
        ProviderFileDeleteFile = EUserType.XLDeleteFile,
        ProviderFileExistsFile = EUserType.XLExistsFile,

        FileProviderReadDefaultParams = EUserType.XLReadDefaultParams,
        FileProviderCreateDefaultParams = EUserType.XLCreateDefaultParams,
        FileProviderDeleteDefaultParams = EUserType.XLDeleteDefaultParams,
        FileProviderExistsDefaultParams = EUserType.XLExistsDefaultParams,

        FileProviderReadDefaults = EUserType.XLReadDefault,
        FileProviderCreateDefaults = EUserType.XLCreateDefault,
        FileProviderDeleteDefaults = EUserType.XLDeleteDefault,
        FileProviderExistsDefaults = EUserType.XLExistsDefault,

        FileProviderReadFavorites = EUserType.XLReadFavorite,
        FileProviderUpdateFavorites = EUserType.XLUpdateFavorite,
        FileProviderDeleteFavorites = EUserType.XLDeleteFavorite,
    }

    /// <summary>
    /// Service numbers of the frequents, recents and profiler providers (request record user types).
    /// </summary>
    public enum ServmitaVik
    {
        ReadFrequents = EUserType.XLReadFrequent,
        UpdateFrequents = EUserType.XLUpdateFrequent,
        ReadRecents = EUserType.XLReadRecent,
        UpdateRecents = EUserType.XLUpdateRecent,
        ReadProfiler = EUserType.XLReadProfiler,
        UpdateProfiler = EUserType.XLUpdateProfiler,
    }
}
