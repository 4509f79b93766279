using System.Threading.Tasks;


namespace DORLABEX.Notifications
{
	/// <summary>
	/// Used to show the NotificationHistory dialog
	/// </summary>
	public interface INotificationUI
	{
		void ShowPopup( INotificationRecord record );
		void ShowHistory();
		void ShowHistory( bool selectFirstUnseen );
		void ShowHistory( int selectId );
		void Shutdown();
	}

	/// <summary>
	/// Used to show the Alert dialog
	/// </summary>
	public interface INotificationUIAsync
	{
		/// <summary>
		/// onClick is optional; passing null means no click action.
		/// </summary>
		Task ShowPopupAsync( INotificationRecord record, System.Action onClick = null );
	}
}
