/*
 * Outcome of a symbol search: success, error, or a timeout.
 */
namespace UI.Common.Data
{
    public enum ESymbolSearchStatus { eSS_OK, eSS_ERR, eSS_Timeout };
}
