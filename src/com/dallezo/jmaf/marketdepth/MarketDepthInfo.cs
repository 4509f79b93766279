/*
 * Holds the available market depth sources and the type within them that is treated as the
 * default. The constructor copies the source list and picks the default type in one pass. Lookups
 * scan the sources by id. Equals and GetHashCode ignore list order.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{


	/// <summary>
	/// <p>Title: MarketDepthInfo</p>
	/// <p>Description: Object that defines the user preferences of sources</p>
	/// </summary>

	public class MarketDepthInfo
	{
		private List<MarketDepthSourceInfo> sourceInfos;
		private MarketDepthTypeInfo defaultTypeInfo;

		public MarketDepthInfo(IList<MarketDepthSourceInfo> sourceInfos)
		{
			if (sourceInfos != null)
			{
				// Copies the list so later changes to the caller's list do not affect this object;
				// a null list leaves sourceInfos null.
				this.sourceInfos = new List<MarketDepthSourceInfo>(sourceInfos);
				foreach (MarketDepthSourceInfo sourceInfo in this.sourceInfos)
				{
					foreach (MarketDepthTypeInfo typeInfo in sourceInfo.MarketDepthTypeInfos)
					{
						// The first type seen is taken, and then replaced by each type flagged
						// Default, so the last Default type wins. Given types A (not default), B
						// (default) and C (default), the result is C. With no flags at all, the
						// first type is kept.
						if (defaultTypeInfo == null || typeInfo.Default)
						{
							defaultTypeInfo = typeInfo;
						}
					}
				}
			}
		}

	  public virtual MarketDepthSourceInfo[] SourceInfos
	  {
		  get
		  {
				// When there are no sources, this returns an empty array rather than null;
				// otherwise it returns a new array each call.
				if (sourceInfos == null)
				{
					return new MarketDepthSourceInfo[0];
				}

				return sourceInfos.ToArray();
		  }
	  }

	  public virtual MarketDepthTypeInfo DefaultTypeInfo
	  {
		  get
		  {
				return this.defaultTypeInfo;
		  }
	  }

	  /// <summary>
	  /// Returns true only if one source has the given source id and also contains a type with the
	  /// given type id.
	  /// </summary>
	  public virtual bool IsSupported(int sourceId, int typeId)
	  {
		foreach (MarketDepthSourceInfo source in sourceInfos)
		{
		  int tmpSourceId = source.Id;
		  foreach (MarketDepthTypeInfo type in source.MarketDepthTypeInfos)
		  {
			int tmpTypeId = type.Id;
			if (tmpSourceId == sourceId && tmpTypeId == typeId)
			{
			  return true;
			}
		  }
		}
		return false;
	  }

	  public virtual MarketDepthSourceInfo GetSourceInfo(int sourceId)
	  {
			// Returns the first source whose id matches, or null when there is none or when the
			// list is null.
			if (sourceInfos != null)
			{
				foreach (MarketDepthSourceInfo source in sourceInfos)
				{
					if (source.Id == sourceId)
					{
						return source;
					}
				}
			}
			return null;
	  }

	  public override bool Equals(object obj)
	  {
			if (obj is MarketDepthInfo)
			{
				MarketDepthInfo other = (MarketDepthInfo) obj;

				// Compares the two source lists as sets, so order and duplicates do not matter.
				// Matching uses MarketDepthSourceInfo's own equality.
				HashSet<MarketDepthSourceInfo> thisSet = new HashSet<MarketDepthSourceInfo>(this.sourceInfos);
				HashSet<MarketDepthSourceInfo> otherSet = new HashSet<MarketDepthSourceInfo>(other.sourceInfos);

				return thisSet.SetEquals(otherSet);
			}
			else
			{
				return false;
			}
	  }

	  /// <summary>
	  /// Adds each source's description hash times its id, and the same for each of its types.
	  /// Because addition does not depend on order, reordered lists give the same hash, in line
	  /// with the set-based Equals.
	  /// </summary>
	  public override int GetHashCode()
	  {
			int hc = 0;
			foreach (MarketDepthSourceInfo si in this.sourceInfos)
			{
				hc += (si.Desc??"").GetHashCode() * si.Id;
				foreach (MarketDepthTypeInfo ti in si.MarketDepthTypeInfos)
				{
					hc += (ti.Desc ?? "").GetHashCode() * ti.Id;
				}
			}
			return hc;
	  }

	}
}
