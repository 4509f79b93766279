/*
 * Lists a repository's states; OK comes first and so is the default value.
 */
namespace UI.Common.Data
{
    public enum RepositoryStatus
    {
        OK,
        Downloading,
        Error
    }
}
