using System.IO.Compression;
using System.Linq;

namespace CU.Core {
	/// <summary>
	/// Base class for named items that can be loaded from and saved to text
	/// </summary>
	public abstract class CoreNamed
		: ICoreNamed, IStrLoadSaveExt {
		#region Private
		/// <summary>
		/// The name is set once, in the constructor.
		/// </summary>
		protected readonly string	myName;
		#endregion // Private
		#region Construction
		public CoreNamed(string name) {
			myName		= name;
		}
		#endregion // Construction
		#region ICoreNamed members
		/// <summary>
		/// A null or empty name both count as having no name.
		/// </summary>
		public bool					HasName { get { return !string.IsNullOrEmpty(myName); } }
		public string				Name { get { return myName; } }
		#endregion // ICoreNamed members
		#region IStrLoadSaveExt
		public abstract void Clear();		// abstract to force subclasses to implement
		public abstract bool Load(StrReader rd);
		public abstract void Save(StrWriter wr);
		public abstract bool WasLoadError { get; }
		#endregion // IStrLoadSaveExt
	} // CoreNamed

} // CU.Core
