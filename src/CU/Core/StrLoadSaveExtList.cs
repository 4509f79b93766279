/*
 * Loads and saves an ordered list of sub-items as one text block wrapped in optional begin and end
 * literals. Items are gathered by AddItem, or by AutoAddItems through reflection, and subclasses
 * can filter them via AcceptAddItem. Subclasses can also add trailing data through the readExtra,
 * writeExtra and clearExtra hooks. Load first clears everything, then matches the begin literal,
 * reads records, matches the end literal and finally reads the extra data. Save writes the same
 * parts in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CU.Core {
	/// <summary>
	/// Base class for fixed format Load/Save data. The Load methods assumes that the items are recorded in the same exact order
	/// </summary>
	public class StrLoadSaveExtList : IStrLoadSaveExt {
		#region Private
		private string						myStrBegin;
		private string						myStrEnd;

		/// <summary>
		/// myRWItems is a list of Load/Save items corresponding to ordinary field variables.
		/// This includes headers that are recorded separately at Write
		/// </summary>
		protected List<IStrLoadSaveExt>		myRWItems = new List<IStrLoadSaveExt>();	// subclasses recorded here
		private bool						myWasReadError;
		private bool						myIsDirty;
		#endregion // Private
		#region Construction
		public StrLoadSaveExtList(string strBegin, string strEnd) {
			myStrBegin = strBegin;
			myStrEnd = strEnd;
		}
		protected void AutoAddItems()
		{
			Type type = this.GetType();
			// Every instance field whose current value implements IStrLoadSaveExt is added, so
			// those fields must already be assigned when this runs.
			foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
				if (!field.IsStatic) {
					if (IsCoreReadWrite(type)) {
						IStrLoadSaveExt rw = field.GetValue(this) as IStrLoadSaveExt;
						if (rw != null) {
							AddItem(rw);
						}
					}
				}
			}
		}
		protected bool AddItem(IStrLoadSaveExt item)
		{
			// If AcceptAddItem returns false, the item is left out and false is returned to the
			// caller.
			if (!AcceptAddItem(item)) {
				return false;
			}
			myRWItems.Add(item);
			return true;
		}
		/// <summary>
		/// Some subclasses may choose to only append items under certain conditions such as the test file format
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		protected virtual bool AcceptAddItem(IStrLoadSaveExt item)
		{
			return true;
		}
		private static bool IsCoreReadWrite(Type t)
		{
			return typeof(IStrLoadSaveExt).IsAssignableFrom(t);
		}
		#endregion // Construction
		#region IStrLoadSaveExt
		public void						Clear()
		{
			myWasReadError = false;
			foreach (IStrLoadSaveExt item in myRWItems) {
				item.Clear();
			}
			clearExtra();
		}
		public bool						Load(StrReader rd) 
		{
			Clear();
			if(!readBegin(rd)) {
				myWasReadError = true;
				return false;
			}
			int n	= 0;
			// Records are read until a pass finds no item that loads. An empty body is accepted as
			// long as the end literal follows.
			while(readSingle(rd)) {
				n++;
			}
			if(!readEnd(rd)) {
				myWasReadError = true;
				return false;
			}
			if(!readExtra(rd)) {
				myWasReadError = true;
				return false;
			}
			myWasReadError = false;
			return true;
		}
		public bool						WasLoadError { get { return myWasReadError; } }
		private bool readSingle(StrReader rd)
		{
			// Items are tried in list order, and the first one that loads ends this pass. A
			// failing item's WasLoadError is recorded, and the pass fails only when every item
			// fails.
			foreach(IStrLoadSaveExt item in myRWItems) {
				if(item.Load(rd)) {
					return true;
				}
				else {
					myWasReadError = item.WasLoadError;
				}
			}
			return false;
		}
		public void						Save(StrWriter wr) 
		{
			writeBegin(wr);
			// A line break follows the begin literal before the items are written.
			wr.WriteLine();
			foreach(IStrLoadSaveExt item in myRWItems) {
				item.Save(wr);
			}
			writeEnd(wr);
			writeExtra(wr);
			myIsDirty = false;
		}
		#endregion // IStrLoadSaveExt
		#region IStrLoadSaveExt extra items
		protected virtual bool			readExtra(StrReader rd)		{ return true; }
		protected virtual void			writeExtra(StrWriter wr)	{ }
		protected virtual void			clearExtra()				{ }
		#endregion // Extra items
		#region Implementation
		private bool					skipLiteral(StrReader rd, string s, bool ignoreCase) {
			// A null or empty literal is not required in the input, which is what makes the begin
			// and end markers optional.
			if(string.IsNullOrEmpty(s)) {
				return true;
			}
			// Blanks before the literal are skipped, and begin and end markers match without
			// regard to case.
			rd.SkipBlanks();
			if(!rd.Skip(s, ignoreCase)) {
				return false;
			}
			return true;
		}
		private void					writeLiteral(StrWriter wr, string s)
		{
			if(string.IsNullOrEmpty(s)) {
				return;
			}
			wr.WriteLiteral(s);
		}
		private bool					readBegin(StrReader rd) { return skipLiteral(rd, myStrBegin, true); }
		private void					writeBegin(StrWriter wr) { writeLiteral( wr, myStrBegin); }
		private bool					readEnd(StrReader rd) { return skipLiteral(rd, myStrEnd, true); }
		private void					writeEnd(StrWriter wr) { writeLiteral(wr, myStrEnd); }
		#endregion // Implementation
	} // StrLoadSaveExtList

} // CU.Core
