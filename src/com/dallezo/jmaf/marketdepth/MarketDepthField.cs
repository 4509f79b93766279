/*
 * Describes one depth column: its lookup name, display key, an alignment code and its value Type,
 * all fixed at construction. The class keeps default reference equality, so == matches only the
 * shared instances in MarketDepthFields.
 */
using System;


namespace com.dallezo.jmaf.marketdepth
{


	using com.dallezo.jmaf.util;

	public class MarketDepthField
	{
	  private string myName;
	  private string myDisplayKey;
	  private int myAlignment;
	  private Type myType;

	  public MarketDepthField(string name, string displayKey, int alignment, Type type)
	  {
			this.myName = name;
			this.myDisplayKey = displayKey;
			this.myAlignment = alignment;
			this.myType = type;
	  }

	  public virtual string Name
	  {
		  get
		  {
				return this.myName;
		  }
	  }

	  public virtual string DisplayValue
	  {
		  get
		  {
				return this.myDisplayKey;
		  }
	  }

	  public virtual int Alignment
	  {
		  get
		  {
				return myAlignment;
		  }
	  }

	  public override string ToString()
	  {
			return DisplayValue;
	  }

	  public virtual Type Type
	  {
		  get
		  {
				return this.myType;
		  }
	  }

	}

}
