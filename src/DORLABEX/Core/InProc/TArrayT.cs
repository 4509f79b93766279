using System.Linq;
using System.Collections;
using System.Collections.Generic;



namespace DORLABEX.Core.InProc
 {
	/// <summary>
	/// Typed array over a plain T[]; a null backing array is treated as empty by Count and the
	/// enumerators, but indexers need a non-null array.
	/// </summary>
	internal class TArrayT<T> : IDLArrayT<T>
	 {
		public TArrayT ()
		 {
			myValues= null;
		 }  // TArrayT

		/// <summary>
		/// Keeps the caller's array without copying, so later writes to that array show through
		/// this wrapper.
		/// </summary>
		public TArrayT (T[] values)
		 {
			myValues= values;
		 }  // TArrayT
		
		/// <summary>
		/// Copies the sequence once with ToArray, so later changes to the source are not seen.
		/// </summary>
		public TArrayT (IEnumerable<T> values)
		 {
			myValues= values.ToArray();
		 }  // TArrayT
		
		public TArrayT (IDLArrayT<T> other)
		 {
			myValues= other.GetTypedValues();
		 }  // TArrayT

		public TArrayT (IDLArrayT_bak<T> other)
		 {
			myValues= other.GetTypedValues();
		 }  // TArrayT

			#region IDLVarArray

		 /// <summary>
		 /// Returns 0 when the array is null, so the GetValues and GetObjValues loops give empty
		 /// results for the default constructor.
		 /// </summary>
		 public int Count
		 {
			 get
			 {
				 if (myValues == null)
				  {
					return 0;
				  }	// if (myValues == null)
				 
				 return myValues.Length;
			 }	// get Count
		 }	// Count


		 /// <summary>
		 /// Each call boxes the element in a new DLValueT, so repeated calls give distinct wrapper
		 /// objects.
		 /// </summary>
		 public IDLValue	GetValueAt (int index)
		 {
			 return new DLValueT<T>(myValues[index]);
		 }	// GetValueAt


		 public IDLValue[]	GetValues ()
		 {
			 IDLValue[]	values= new IDLValue[Count];
			 for (int index= 0; index < Count; index++)
			  {
				values[index]= GetValueAt(index);
			  }	// for (int index)

			 return values;
		 }	// GetValues


		 public object	GetObjValueAt (int index)
		 {
			 return myValues[index];
		 }	// GetObjValueAt


		 public object[]	GetObjValues ()
		 {
			 object[] values= new object[Count];
			 for (int index= 0; index < Count; index++)
			  {
				values[index]= GetObjValueAt(index);
			  }	// for (int index)

			 return values;
		 }	// GetObjValues
		
		
		public T	GetTypedValueAt (int index)	
		 {
			return myValues[index];
		 }	// GetTypedValueAt

		
		/// <summary>
		/// Returns the backing array itself; writes by the caller change this array's contents.
		/// </summary>
		public T[]	GetTypedValues ()
		 {
			return myValues;
		 }	// GetTypedValues

		/// <summary>
		/// The interface call only succeeds when this object also implements
		/// IDLArrayT&lt;TOther&gt;, that is when TOther is T, and the index is in range; then it
		/// reads the element. Any other type or index gives default and false.
		/// </summary>
		bool IDLVarArray.TryGetTypedValueAt<TOther> (int index, out TOther value)
		 {
			IDLArrayT<TOther>	typed= this as IDLArrayT<TOther>;
			if (typed != null && index >= 0 && index < Count)
			 {
				value= typed.GetTypedValues()[index];
				return true;
			 }	// if (typed != null)

			value= default(TOther);
			return false;
		 }	// TryGetTypedValue

		 /// <summary>
		 /// The public generic overload always fails; the typed overload below is preferred when
		 /// the argument is an out T.
		 /// </summary>
		 public bool	TryGetTypedValueAt<TOther> (int index, out TOther value)
		  {
			  value= default(TOther);
			  return false;
		  }	// TryGetTypedValueAt


		 public bool	TryGetTypedValueAt (int index, out T value)
		  {
			 value= myValues[index];
			 return true;
		  }	// TryGetTypedValueAt

		#endregion
		// =============================================================
		#region IEnumerable<T>

		public IEnumerator<T>	GetEnumerator ()
		 {
			return ((IEnumerable<T>) (myValues ?? new T[0])).GetEnumerator();
		 }	// GetEnumerator


		IEnumerator	IEnumerable.GetEnumerator ()
		 {
			return (myValues ?? new T[0]).GetEnumerator();
		 }	// GetEnumerator

		#endregion
			
		/// <summary>
		/// Wraps the given array without copying, through the TValue scalar wrapper.
		/// </summary>
		static public IDLValueT<IDLArrayT<T>> Construct (T[] values)
		 {
			return TValue<IDLArrayT<T>>.Construct(new TArrayT<T>(values));
		 }	// Construct

		static public IDLValueT<IDLArrayT<T>> Construct (IEnumerable<T> values)
		 {
			  return TArrayT<T>.Construct(values.ToArray());
		 }	// Construct
		
		private T[] myValues;
	 }	// class TArrayT<T>

	/// <summary>
	/// Growable list of T; ToArray and GetTypedValues hand out copies, so the builder can keep
	/// changing after them.
	/// </summary>
	internal class TArrayBuilder<T> : IDLArrayBuilder<T>
	 {
		public int	Count	{	get { return myValues.Count; } }

		public T	this[int index]
		 {
			 get 
			 {	return myValues[index]; }	
		 }	// this []

		public void	Clear ()
		 {
			 myValues.Clear();
			}	// Clear

		public void	Add (T value)
		 {
			 myValues.Add(value);
		 }	// Add

		public void	AddRange (IEnumerable<T> values)
		 {
			 myValues.AddRange(values);
		 }	// AddRange

		/// <summary>
		/// The index must already exist; Replace never appends.
		/// </summary>
		public void	Replace (int index, T value)
		 {
			 myValues[index]= value;
		 }	// Replace

		public IDLArrayT<T>	ToArray ()
		 {
			 return new TArrayT<T>(myValues.ToArray());
		 }	// ToArray

		#region IDLVarArray
		
		 public IDLValue	GetValueAt (int index)
		 {
			 return new DLValueT<T>(myValues[index]);
		 }	// GetValueAt


		 public IDLValue[]	GetValues ()
		 {
			 IDLValue[]	values= new IDLValue[Count];
			 for (int index= 0; index < Count; index++)
			  {
				values[index]= GetValueAt(index);
			  }	// for (int index)

			 return values;
		 }	// GetValues


		 public object	GetObjValueAt (int index)
		 {
			 return myValues[index];
		 }	// GetObjValueAt


		 public object[]	GetObjValues ()
		 {
			 object[] values= new object[Count];
			 for (int index= 0; index < Count; index++)
			  {
				values[index]= GetObjValueAt(index);
			  }	// for (int index)

			 return values;
		 }	// GetObjValues
		
		
		public T	GetTypedValueAt (int index)	
		 {
			return myValues[index];
		 }	// GetTypedValueAt

		
		/// <summary>
		/// Unlike TArrayT, this returns a fresh copy on every call.
		/// </summary>
		public T[]	GetTypedValues ()
		 {
			return myValues.ToArray();
		 }	// GetTypedValues

		bool IDLVarArray.TryGetTypedValueAt<TOther> (int index, out TOther value)
		 {
			IDLArrayT<TOther>	typed= this as IDLArrayT<TOther>;
			if (typed != null)
			 {
				return ((IDLVarArray) typed).TryGetTypedValueAt(index, out value);
			 }	// if (typed != null)

			value= default(TOther);
			return false;
		 }	// TryGetTypedValue

		public bool	TryGetTypedValueAt<TOther> (int index, out TOther value)
		 {
			value= default(TOther);
			return false;
		 }	// TryGetTypedValue

		public bool	TryGetTypedValueAt (int index, out T value)
		 {
			value= myValues[index];
			return true;
		 }	// TryGetTypedValue

		#endregion
		// =============================================================
		#region IEnumerable<T>

		public IEnumerator<T>	GetEnumerator ()
		 {
			return myValues.GetEnumerator();
		 }	// GetEnumerator


		IEnumerator	IEnumerable.GetEnumerator ()
		 {
			return myValues.GetEnumerator();
		 }	// GetEnumerator

		#endregion
		private System.Collections.Generic.List<T>	myValues= new List<T>();
	 }	// class TArrayBuilder<T>
 }	// namespace DL.Core.InProc
