/*
 * An immutable holder for a grouping type's numeric id, its short and long display keys, and its
 * full and default field lists.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{



	/// <summary>
	/// <p>Title: MarketDepthGroupingType</p> 
	/// <p>Description: The JScreen types you can add to a market depth source</p> 
	/// </summary>

	public class MarketDepthGroupingType
	{

		private int myType;
		private string myDisplayKey;
		private string myLongDisplayKey;
		private IList<MarketDepthField> myFields;
		private IList<MarketDepthField> myDefaultFields;

		public MarketDepthGroupingType(int type, string displayKey, string longdisplayKey, IList<MarketDepthField> fields, IList<MarketDepthField> defaultFields)
		{
			this.myType = type;
			this.myDisplayKey = displayKey;
			this.myLongDisplayKey = longdisplayKey;
			// The field lists are stored as the references passed in, so later changes to them by
			// the caller show through Fields and DefaultFields.
			this.myFields = fields;
			this.myDefaultFields = defaultFields;
		}

	  public virtual int Type
	  {
		  get
		  {
				return myType;
		  }
	  }

	  public virtual string DisplayValue
	  {
		  get
		  {
				// A null key shows as ten spaces, so ToString never returns null.
				return myDisplayKey ?? "          ";
		  }
	  }


	  public virtual string LongDisplayValue
	  {
		  get
		  {
				// Unlike DisplayValue, this can return null, because the ?? null adds no fallback.
				return myLongDisplayKey ?? null;
		  }
	  }

	  public override string ToString()
	  {
			return DisplayValue;
	  }

	  public virtual IList<MarketDepthField> Fields
	  {
		  get
		  {
				return myFields;
		  }
	  }

	  public virtual IList<MarketDepthField> DefaultFields
	  {
		  get
		  {
				return myDefaultFields;
		  }
	  }


	}

}
