/*
 * Refresh scopes with implicit values: workbook = 0, worksheet = 1, selection = 2.
 */
namespace DORLABEX.Base.Enums
{
    public enum ERefreshType
    {
        RefreshWorkbook,
        RefreshWorksheet,
        RefreshSelection
    }
}
