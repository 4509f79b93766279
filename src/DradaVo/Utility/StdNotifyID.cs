/*
 * Declares notification callbacks, one taking a raw int id and one taking an EStdNotifyID refresh
 * scope.
 */
namespace DradaVo.Utility
{
    public delegate void DNotification( int notificationID );
    public delegate void DStdNotification( EStdNotifyID id );

    public enum EStdNotifyID
    {
		None					,
        RefreshDocument			,
        RefreshWorksheet		,
        RefreshSelection
    }
}
