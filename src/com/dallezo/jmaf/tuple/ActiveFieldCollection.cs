namespace com.dallezo.jmaf.tuple
{
	using System;
	using CommonUtility;

	/// <summary> Represents a named collection of tightly coupled active fields. For example
	/// an instance of this type could represent a 'quote' that contains an 'ask price',
	/// et cetera.
	/// </summary>
	public class ActiveFieldCollection
    {
        private string myName;
        private ActiveField[] myFields;

    public ActiveFieldCollection(string name, ActiveField[] fields)
        {
            // The name and a non-empty field array are required; an empty array is rejected.
            Param.Check(name != null);
            Param.Check(fields != null);
            Param.Check(fields.Length > 0);

            myName = name;
            // The array is kept by reference rather than copied, so a caller that changes it also
            // changes this collection and its equality results.
            myFields = fields;
        }

        /// <summary> Provides the name given to this field collection.</summary>
        public virtual string Name => myName;

        /// <summary> 
        /// Provides an array of active fields that compose the active 
        /// field collection.
        /// </summary>
        public virtual ActiveField[] Fields => myFields;

		/// <summary>
		/// Answers a question regarding the parsimonous equality of this object
		/// and another.
		/// </summary>
		/// <param name="anotherCollection">another object to compare to this one.
		/// </param>
		/// <returns> true if this object is equal to the <code>another</code>.
		/// </returns>
		public virtual bool Equals(ActiveFieldCollection anotherCollection)
		{
			// Two collections compare equal when their fields match; the names are not compared.
			return anotherCollection == null ? false : Equals(anotherCollection.Fields);
		}
		
		/// <summary> Answers a question regarding the parsimonous equality of this collection
		/// and a compatible active field array. Note that 'compatible' is defined as
		/// having the same number of fields in both collections and the identical
		/// fields in the same position in the array.
		/// </summary>
		/// <param name="fields">an array of fields to compare to this collection.
		/// </param>
		/// <returns> true if this object is equal to the <code>fields</code> parameter.
		/// </returns>
		public virtual bool Equals(ActiveField[] fields)
		{
			// A null array throws here rather than returning false.
			if (myFields.Length != fields.Length)
			{
				return false;
			}
			
			for (int i = 0; i < myFields.Length; i++)
			{
				// Fields are compared by identity and by position, so the same fields in a
				// different order are not equal.
				if (!Object.ReferenceEquals(myFields[i], fields[i]))
				{
					return false;
				}
			}
			
			return true;
		}
	}
}
