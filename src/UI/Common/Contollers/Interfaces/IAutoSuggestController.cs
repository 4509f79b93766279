/*
 * Contract a view uses to ask its controller for suggestions matching the typed filter.
 */
namespace UI.Common.Contollers.Interfaces
{
    public interface IAutoSuggestController
    {
        void GetAutoSuggest(string filter);
    }
}
