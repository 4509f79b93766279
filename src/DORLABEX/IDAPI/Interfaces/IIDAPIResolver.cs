using DalleZo.Avalanche;

namespace DORLABEX.IDAPI.Interfaces
{
    /// <summary>
    /// Works out whether a symbol is an IDAPI symbol and its asset type; done when its status is OK.
    /// </summary>
    public interface IIDAPIResolver : StatusSource
    {
        IIDAPIResolverData IDAPIResolverData { get; }
    }
}
