using System;
using System.Text;
using System.Collections;
using CommonUtility;
using DalleZo.Serialization;

namespace DalleZo.Avalanche.Utility {
	/// <summary>
	/// An ErgonomicName whose name is a composite of other ErgonomicNames.
	/// </summary>
	[Serializable]
	public class CompoundErgonomicName: CompositeStatus, ErgonomicName {
		public CompoundErgonomicName(): base() {
			// The creator holds the first reference. When the count drops to zero, dispose
			// releases all components.
			myRefCount = 1;
		}
		// for backwards-compatibility only:
		// subclasses that use this constructor will not be revivable
		protected CompoundErgonomicName(int forcedRefCount): base() {
			// The forced count argument is ignored, and the count starts at 1.
			myRefCount = 1;
		}

		/// <summary>
		/// Append a literal to the constructed name.
		/// </summary>
		/// <param name="literal">The literal to be appended.</param>
		/// <returns>The object itself (for concatenation of calls).</returns>
		public CompoundErgonomicName Append(string literal) {
			return Append(literal, literal);
		}

		/// <summary>
		/// Append a literal to the constructed name, specifying a long name that
		/// differs from the short name.
		/// </summary>
		/// <param name="shortLiteral">The short literal to be stored into the short name.</param>
		/// <param name="longLiteral">The long literal to be stored into the long name.</param>
		/// <returns>The object itself (for concatenation of calls).</returns>
		public CompoundErgonomicName Append(string shortLiteral, string longLiteral) {
			Param.NotNull(shortLiteral);
			Param.NotNull(longLiteral);
			SimpleErgonomicName n = new SimpleErgonomicName(shortLiteral,longLiteral);
			n.ErgonomicNameChanged += new ErgonomicNameChanged(OnErgonomicNameChange);
			myComponents.Add(n);
			// Each component also becomes a status source, so its status feeds the composite
			// status.
			Add(n);
			return this;
		}

		protected override void OnDeserializationImpl() {
			base.OnDeserializationImpl();
			foreach (ErgonomicName en in myComponents) {
				// The ref count is not serialized, so each component takes its reference again
				// after deserialization.
				en.IncrementRefCount();
				en.ErgonomicNameChanged += new ErgonomicNameChanged(OnErgonomicNameChange);
			}
		}

		/// <summary>
		/// Append an existing ErgonomicName to the constructed name.
		/// </summary>
		/// <param name="x">The ErgonomicName to append.</param>
		/// <returns>The object itself (for concatenation of calls).</returns>
		public CompoundErgonomicName Append(ErgonomicName x) {
			Param.NotNull(x);
			// The caller keeps its own reference. This one is released in dispose.
			x.IncrementRefCount();
			x.ErgonomicNameChanged += new ErgonomicNameChanged(OnErgonomicNameChange);
			myComponents.Add(x);
			Add(x);
			return this;
		}


		public event ErgonomicNameChanged ErgonomicNameChanged;

		private void OnErgonomicNameChange(ErgonomicName n) {
			if (this.ErgonomicNameChanged != null)
				this.ErgonomicNameChanged(this);
		}

		/// <summary>
		/// Get current short name.
		/// </summary>
		public string ShortName {
			get {
				StringBuilder sb = new StringBuilder(64);
				foreach (ErgonomicName n in myComponents) {
					sb.Append(n.ShortName);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Get current long name.
		/// </summary>
		public string LongName {
			get {
				StringBuilder sb = new StringBuilder(512);
				foreach (ErgonomicName n in myComponents) {
					sb.Append(n.LongName);
				}
				return sb.ToString();
			}
		}

		public void IncrementRefCount() {
			++myRefCount;
		}
		public void DecrementRefCount() {
			--myRefCount;
			if (myRefCount == 0) {
				dispose();
			}
		}
		protected void dispose() {
			foreach (ErgonomicName n in myComponents) {
				Remove(n);
				n.ErgonomicNameChanged -= new ErgonomicNameChanged(OnErgonomicNameChange);
				n.DecrementRefCount();
			}
			// After dispose the component list is null, so ShortName, LongName and further
			// disposes would throw.
			myComponents = null;
		}
		/// <summary>
		/// Return number of references.
		/// </summary>
		/// <returns></returns>
		public int RefCount {
			get {
				return GetRefCount();
			}
		}

		/// <summary>
		/// Return number of references.
		/// </summary>
		/// <returns></returns>
		public int GetRefCount() {
			return myRefCount;
		}


		public bool IsSnapshot {
			get {
				return false;
			}
			set {}
		}


		public void Refresh() {
		}

		// state
		[NonSerialized]
		private int myRefCount;
		private ArrayList myComponents = new ArrayList();
	}
}
