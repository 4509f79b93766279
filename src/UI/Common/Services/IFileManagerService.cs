/*
 * Describes loading and saving typed objects by path; Load requires a type with a parameterless
 * constructor.
 */
namespace UI.Common.Services
{
    public interface IFileManagerService
    {
        T Load<T>(string path) where T : new();
        void Save<T>(string path, T t);
    }
}
