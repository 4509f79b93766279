using System.Collections;
using System.Collections.Generic;

namespace CU.Core
{
	/// <summary>
	/// Tableau unidimensionel des objects de type T.
	/// Supporte des listeners.
	/// </summary>
	public interface ICoreArrayWithListeners<T>		
		: ICoreArrayTX<T> 
	{
		#region public methods
		/// <summary>
		/// Registered listeners receive the change events of this array.
		/// </summary>
		void AddListener(ICoreArrayListenerT<T> listener);
		void RemoveListener(ICoreArrayListenerT<T> listener);
		/// <summary>
		/// Linked targets receive a copy of this array and then follow its changes.
		/// </summary>
		bool AddLink(IList<T> dstList);
		bool RemoveLink(IList<T> dstList);
		bool AddLink(ICoreArrayT<T> dstArray);
		bool RemoveLink(ICoreArrayT<T> dstArray);
		#endregion
	}

}
