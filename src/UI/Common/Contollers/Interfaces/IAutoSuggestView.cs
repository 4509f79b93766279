using System.Collections.Generic;

namespace UI.Common.Contollers.Interfaces
{
    /// <summary>
    /// View showing autosuggest symbols and fields; the controller passes itself to the view
    /// through SetController.
    /// </summary>
    public interface IAutoSuggestView
    {
        /// <summary>
        /// Sets the CommonUIController to be used by the view
        /// </summary>
        void SetController(IAutoSuggestController commonUIController);
        /// <summary>
        /// Sets the list of symbols in autofill which match the users input
        /// </summary>
        void SetAutoSuggestSymbols(IList<string> value);
        /// <summary>
        /// Sets the list of fields in autofill which match the users input
        /// </summary>
        void SetAutoSuggestFields(IList<string> value);
    }
}
