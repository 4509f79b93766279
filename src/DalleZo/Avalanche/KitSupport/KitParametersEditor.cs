using CommonUtility;
using DalleZo.Utility;
using System.Windows.Forms;
using System;

namespace DalleZo.Avalanche.KitSupport
{

	/// <summary>
	/// This class is used to allow for edition of KitParameters object
	/// that will be used to connect to CSA for a given AvalancheKit.
	/// It maintais a UI control and whenever the contents of the control
	/// has been modified by the user it fires ControlValidityChanged
	/// event.
	/// </summary>
	public class KitParametersEditor : IDisposable
	{
		public event VoidFunction ControlValidityChanged;

		/// <summary>
		/// The editor does not own the parameters; it only holds the delegates the control supplies
		/// to validate and to write edits back.
		/// </summary>
		public KitParametersEditor (KitParameters kitParameters,
		                            Control control,
		                            ControlContentsChanged controlContentsChanged,
		                            BoolFunction isControlValid,
		                            VoidFunction applyChangesFunction)
		{
			myParameters = kitParameters;
			myControl = control;

			myIsControlValid = isControlValid;
			myApplyControlChangesToKitParameters = applyChangesFunction;

			// Every content change raises ControlValidityChanged, whether or not validity actually
			// changed. The handler is never removed.
			controlContentsChanged.ContentsChanged += new VoidFunction (FireControlValidityChangedEvent);
		}

		public KitParameters KitParameters {
			get {
				return myParameters;
			}
		}

		public Control Control {
			get {
				return myControl;
			}
		}

		public bool IsControlValid ()
		{
			return myIsControlValid ();
		}

		public void ApplyControlChanges ()
		{
			// The parameters object changes only here, so unapplied edits stay in the control.
			myApplyControlChangesToKitParameters ();
		}

		public void Dispose ()
		{
			// Disposing the editor disposes the control it was given.
			myControl.Dispose ();
		}

		private void FireControlValidityChangedEvent ()
		{
			if (ControlValidityChanged != null) {
				ControlValidityChanged ();
			}
		}

		private KitParameters myParameters;
		private Control myControl;
		private BoolFunction myIsControlValid;
		private VoidFunction myApplyControlChangesToKitParameters;

	}

}
