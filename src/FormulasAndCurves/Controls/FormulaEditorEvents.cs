using UI.Common.Data.Interfaces;
using UI.Common.Data;
using UI.Common.Controls;

namespace FormulasAndCurves.Controls
{
    #region Delegates

    /// <summary>
    /// Event that represents a call to parse a data source
    /// </summary>
    public delegate void FormulaParsingNeededEventHandler(FormulaEditor sender, FormulaParsingNeededEventArgs e);

    /// <summary>
    /// Event that represents a call to select a data source, used when no data source is attached
    /// </summary>
    public delegate void FormulaSelectionNeededEventHandler(FormulaEditor sender, FormulaSelectionNeededEventArgs e);

    /// <summary>
    /// Event that represents the need to color a token
    /// </summary>
    public delegate void TokenColorNeededEventHandler(FormulaEditor sender, TokenColorNeededEventArgs e);

    /// <summary>
    /// Event that represents the need to color a text background
    /// </summary>
    public delegate void BackgroundColorNeededEventHandler(FormulaEditor sender, BackgroundColorNeededEventArgs e);

    /// <summary>
    /// Event that represents the need to replace a token for its display value
    /// </summary>
    public delegate void TokenReplacementNeededEventHandler(FormulaEditor sender, TokenReplacementNeededEventArgs e);

    /// <summary>
    /// Event that represents the need to append a token to a token stack
    /// </summary>
    public delegate void TokenAppendNeededEventHandler(FormulaEditor sender, TokenAppendNeededEventArgs e);

    /// <summary>
    /// Event that represents the need to adapt a field so it can be compatible with the editor
    /// </summary>
    public delegate string ValueBuilderDelegate(ExpTokenValue tokenValue, out int suggestedCursorLocation);

    /// <summary>
    /// Event that represents the need to auto-complete data
    /// </summary>
    public delegate void AutoCompleteDataNeededEventHandler(FormulaEditor sender, AutoCompleteDataNeededEventArgs e);

    /// <summary>
    /// Event that represents the commiting of an autocomplete selection
    /// </summary>
    public delegate void AutoCompleteDataCommitedEventHandler(FormulaEditor sender, AutoCompleteDataCommitedEventArgs e);

    /// <summary>
    /// Event that represents the display status reported by the user interface
    /// </summary>
    public delegate void FormulaStatusChangedDelegate(FormulaEditor sender, FormulaOrCurveStatus status);

    /// <summary>
    /// Event that represents the start of a user typing
    /// </summary>
    public delegate void UserTypingStartedEventHandler(FormulaEditor sender);

    /// <summary>
    /// Event that represents the stop of a user typing
    /// </summary>
    public delegate void UserStoppedTypingEventHandler(FormulaEditor sender);

    /// <summary>
    /// Event that represents the a user being idle
    /// </summary>
    public delegate void UserIdleEventHandler(FormulaEditor sender);
    #endregion
}
