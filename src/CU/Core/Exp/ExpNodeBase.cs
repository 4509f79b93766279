/*
 * Base for expression tree nodes that compute their value lazily and cache it. Calculate runs only
 * when the value is read while the node is dirty. Reading ValueType also reads the value.
 * SetChildren subscribes to each child's Changed, add-refs the children and marks the node dirty.
 * ClearChildren undoes both, and OnReleased calls it so a released node lets go of its subtree. A
 * child change marks the node dirty and raises Changed once; later changes stay silent until a
 * read recomputes the value. IsConst is worked out on first read and cached after that.
 */
using System;

namespace CU.Core.Exp
{
	public abstract class ExpNodeBase : CoreRefCountedBaseST,IExpValue
	{
		public StrView Text { get { return myText; } }
		public event Action<IExpValue> Changed;
		public Type ValueType { get { return getValueType(); } }
		public bool IsConst { get { return getIsConst(); } }

		public virtual bool IsError { get { return false; } }
		public virtual string ErrorText { get { return null; } }

		public object ObjValue { get { return getValue(); } }

		protected abstract object Calculate();

		protected void SetText(StrView text) { myText = text; }

		protected void SetChildren(params IExpValue[] children)
		{
			myChildren = children;
			linkEvents(myChildren);
			addRef(myChildren);
			myIsDirty = true;
		}

		protected void ClearChildren()
		{
			if (myChildren == null) return;
			unlinkEvents(myChildren);
			release(myChildren);
			myChildren = null;
		}

		protected IExpValue[] Children { get { return myChildren; } }

		#region Protected (Common)
		/// <summary>
		/// Gives the single runtime type shared by all children, or null. For example, double and
		/// double give double; double and string, or any null-valued child, give null. Each child's
		/// value is evaluated to get its type.
		/// </summary>
		protected Type getCommonChildValueType()
		{
			if (myChildren == null || myChildren.Length == 0) return null;
			Type res = null;

			foreach (var ch in myChildren)
			{
				var tt = ch.ValueType;
				if (tt == null) return null;

				if (res == null) res = tt;
				else if (res != tt) return null;
			}

			return res;
		}

		protected bool isCommonChildValueType(Type t)
		{
			// With no children, this is true only when asked about a null type.
			if (myChildren == null || myChildren.Length == 0) return t == null;
			foreach (var ch in myChildren) if (ch.ValueType != t) return false;
			return true;
		}

		protected override void OnReleased()
		{
			ClearChildren();
		}
		#endregion

		#region Private
		private void linkEvents(IExpValue[] children)
		{
			if (children == null) return;

			foreach (var child in children) child.Changed += onChildChanged;
		}

		private void unlinkEvents(IExpValue[] children)
		{
			if (children == null) return;

			foreach (var child in children) child.Changed -= onChildChanged;
		}

		private void addRef(IExpValue[] children)
		{
			foreach (var ch in children) ch.AddRef();
		}

		private void release(IExpValue[] children)
		{
			foreach (var ch in children) ch.Release();
		}

		private void onChildChanged(IExpValue child)
		{
			// The node is already stale and its listeners have already been told, so nothing more
			// is raised until getValue clears the flag. This includes the time between SetChildren
			// and the first read.
			if (myIsDirty) return;

			myIsDirty = true;
			fireChanged();
		}

		private Type getValueType()
		{
			var v = getValue();
			if (v == null) return null;

			return v.GetType();
		}

		/// <summary>
		/// This is the only place the dirty flag is cleared, so Calculate runs at most once for
		/// each change notification.
		/// </summary>
		private object getValue()
		{
			if (myIsDirty)
			{
				myObjValue = Calculate();
				myIsDirty = false;
			}

			return myObjValue;
		}

		private bool getIsConst()
		{
			if (!myIsConstResolved)
			{
				myIsConst = calcIsConst();
				myIsConstResolved = true;
			}

			return myIsConst;
		}

		private bool calcIsConst()
		{
			// The node is constant only if every child is; one non-constant child, such as an
			// ExpObject, makes the whole node non-constant.
			foreach (var ch in myChildren) if (!ch.IsConst) return false;
			return true;
		}

		private void fireChanged()
		{
			if (Changed != null) Changed(this);
		}
		#endregion

		#region Data
		protected ExpNodeBase() : base(1,false) {}

		private StrView myText;
		private IExpValue[] myChildren;

		private object myObjValue;
		private bool myIsDirty;
		private bool myIsConst;
		private bool myIsConstResolved;
		#endregion
	}
}
