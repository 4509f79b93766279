using System.Collections.Generic;
using System.Linq;

using UI.Common.Data;
using UI.Common.Data.Interfaces;
using UI.Common.Controls;

namespace FormulasAndCurves.Controls
{
    /// <summary>
    /// Event handler for the SelectionCommited event
    /// </summary>
    public delegate void SelectionCommitedEventHandler(AutoComplete sender, ExpTokenValue selectedText);

    /// <summary>
    /// Event handler for the change of filter from autocomplete
    /// </summary>
    public delegate void FilterChangedEventHandler(AutoComplete sender, IExpToken newTokenFilter, List<ExpTokenType> newFilterTypes);
}
