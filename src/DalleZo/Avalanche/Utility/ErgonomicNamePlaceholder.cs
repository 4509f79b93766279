using System;
using CommonUtility;

namespace DalleZo.Avalanche.Utility {
	/// <summary>
	/// An ergonomic name that can be used as proxy to another. When its name changes,
	/// so do all other associated ErgonomicName.
	/// </summary>
	[Serializable]
	public class ErgonomicNamePlaceholder: DalleZo.Utility.RefCountedImpl, StatusSource, ErgonomicName, System.Runtime.Serialization.IDeserializationCallback {
		public ErgonomicNamePlaceholder() {}
		// for backwards-compatibility only:
		// subclasses that use this constructor will not be revivable
		protected ErgonomicNamePlaceholder(int forcedRefCount):
			base(forcedRefCount) {}

		public ErgonomicNamePlaceholder(ErgonomicName ergonomicName) {
			Param.NotNull(ergonomicName);
			// The placeholder holds a reference to the inner name until the name is replaced or
			// the placeholder is disposed.
			ergonomicName.IncrementRefCount();
			myInnerObject = ergonomicName;
			// hook event handling
			DalleZo.Utility.EventBinder.Bind(this, typeof(ErgonomicNamePlaceholder));
		}

		protected virtual void SubscribeToEventsOnDeserialization() {
			// hook event handling
			DalleZo.Utility.EventBinder.Bind(this, typeof(ErgonomicNamePlaceholder));
		}

		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender) {
			OnDeserialization();
		}

		protected virtual void OnDeserialization() {
			// The inner name reference was not carried through serialization, so the count is
			// taken again, if an inner name is set.
			if (myInnerObject != null)
				myInnerObject.IncrementRefCount();
			SubscribeToEventsOnDeserialization();
		}


		public void SetErgonomicName(ErgonomicName ergonomicName) {
			Param.check(ergonomicName != null);
			if (ReferenceEquals(myInnerObject, ergonomicName)) {
				// redundant call: skip
				return;
			}
			// The old name is unbound and released before the new one is bound, so events from the
			// old name no longer reach this object.
			if (myInnerObject != null) {
				// unhook event handling
				DalleZo.Utility.EventBinder.Unbind(this, typeof(ErgonomicNamePlaceholder));
				// clear old name
				myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}
			if (ergonomicName != null) {
				// set new name
				ergonomicName.IncrementRefCount();
				myInnerObject = ergonomicName;
				// hook event handling
				DalleZo.Utility.EventBinder.Bind(this, typeof(ErgonomicNamePlaceholder));
			}

			// announce changes
			if (ErgonomicNameChanged != null) ErgonomicNameChanged(this);
			// Both events fire after the switch, so listeners read the new name and status.
			if (StatusChangedEvent != null) StatusChangedEvent(this);
		}

		public string ShortName {
			get {
				return myInnerObject.ShortName;
			}
		}
		public string LongName {
			get {
				return myInnerObject.LongName;
			}
		}
		public bool IsSnapshot {
			get {
				return myInnerObject.IsSnapshot;
			}
			set {
				myInnerObject.IsSnapshot = value;
			}
		}
		public void Refresh() {
			myInnerObject.Refresh();
		}
		public event ErgonomicNameChanged ErgonomicNameChanged;

		public event StatusChanged StatusChangedEvent;

		/// <summary>
		/// EventBinder connects this handler to the ErgonomicNameChanged event of whatever
		/// myInnerObject currently holds.
		/// </summary>
		[DalleZo.Utility.ListensTo("myInnerObject", "ErgonomicNameChanged")]
		public void OnInnerErgonomicNameChanged (ErgonomicName en) {
			if (ErgonomicNameChanged != null) ErgonomicNameChanged(this);
		}
		public StatusCode StatusCode {
			get {
				return myInnerObject.StatusCode;
			}
		}
		public StatusDescription StatusDescription {
			get {
				return myInnerObject.StatusDescription;
			}
		}
		[DalleZo.Utility.ListensTo("myInnerObject", "StatusChangedEvent")]
		public void OnInnerStatusChanged (StatusSource s) {
			if (StatusChangedEvent != null) StatusChangedEvent(this);
		}

		protected override void dispose() {
			if (myInnerObject != null) {
				DalleZo.Utility.EventBinder.Unbind(this, typeof(ErgonomicNamePlaceholder));
				myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}
		}


		// state
		private ErgonomicName myInnerObject;
	}
}
