/*
 * Callbacks for watching an array. Attach binds a source view, and paired before and after hooks
 * report changes, removals and swaps, alongside insert, clear and batch-update notifications.
 */
namespace CU.Core
{
	/// <summary>
	/// Listener des événements d'un tableau.
	/// </summary>
	public interface ICoreArrayListenerT<T> 
	{
		#region public properties
		int ID { get; }	
		#endregion

		#region public methods
		void Attach(ICoreArrayViewT<T> srcArray);

		void OnBeginUpdate();
		void OnEndUpdate();
		void OnChanging(int index);
		void OnChanged(int index);
		void OnRemoving(int index);
		void OnRemoved(int index);
		void OnInserted(int index);
		void OnSwapping(int i, int j);
		void OnSwapped(int i, int j);
		void OnCleared();
		#endregion
	}
}
