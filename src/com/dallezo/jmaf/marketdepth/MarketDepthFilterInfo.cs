/*
 * An immutable holder that ties a market depth source to a numeric filter id and a description.
 */
namespace com.dallezo.jmaf.marketdepth
{
	public class MarketDepthFilterInfo
	{
	  /// <summary>
	  /// An id value of -1 means no filter.
	  /// </summary>
	  public const int NO_FILTER_ID = -1;

	  private MarketDepthSourceInfo depthSourceInfo;
	  private int id;
	  private string desc;

	  public MarketDepthFilterInfo(MarketDepthSourceInfo depthSourceInfo, int id, string desc)
	  {
			this.depthSourceInfo = depthSourceInfo;
			this.id = id;
			this.desc = desc;
	  }

	  public virtual MarketDepthSourceInfo DepthSourceInfo
	  {
		  get
		  {
				return depthSourceInfo;
		  }
	  }

	  public virtual int Id
	  {
		  get
		  {
				return id;
		  }
	  }

	  public virtual string Desc
	  {
		  get
		  {
				return desc;
		  }
	  }

	}

}
