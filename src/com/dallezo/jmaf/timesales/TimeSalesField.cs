/*
 * Describes one time-and-sales column: an internal name, a display key returned by ToString, and
 * an alignment code. Equality and hashing use the name alone, so two instances with the same name
 * are equal even if their display key or alignment differ.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesField
	{
		virtual public System.String Name
		{
			get
			{
				return name;
			}
		}
		virtual public System.String DisplayName
		{
			get
			{
				return displayKey;
			}
		}
		virtual public System.Int32 Alignment
		{
			get
			{
				return alignment;
			}
		}
		private System.String name;
		private System.String displayKey;
		private System.Int32 alignment;

        /// <summary>
        /// Derives the display key from the name, so price gives common.price; a null name gives a
        /// null key.
        /// </summary>
        public TimeSalesField(System.String name, System.Int32 alignment) : this(name, name != null?"common." + name:null, alignment)
		{
		}

        public TimeSalesField(System.String name, System.String displayKey, System.Int32 alignment)
		{
			this.name = name;
			this.displayKey = displayKey;
			this.alignment = alignment;
		}
		
		public  override System.Boolean Equals(System.Object obj)
		{
			if (obj == null || !(obj is TimeSalesField))
				return false;
			return name.Equals(((TimeSalesField) obj).Name);
		}
		
		public override System.Int32 GetHashCode()
		{
			return name.GetHashCode();
		}

        public override System.String ToString()
		{
            return DisplayName;
		}
	}
}
