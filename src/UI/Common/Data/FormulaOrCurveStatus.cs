/*
 * Completion state of a formula or curve: Empty, Unfinished or Complete.
 */
namespace UI.Common.Data
{
    public enum FormulaOrCurveStatus { Empty, Unfinished, Complete };
}
