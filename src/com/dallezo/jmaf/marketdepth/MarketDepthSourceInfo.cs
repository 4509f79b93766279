using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{
    /// <summary>
    /// Represents MarketDepth source info.
    /// </summary>
    public class MarketDepthSourceInfo
    {
        /// <summary>
        /// Constructs new instance of MarketDepthSourceInfo.
        /// </summary>
        /// <param name="id">
        /// id of market depth source
        /// </param>
        /// <param name="desc">
        /// user friendly description of source
        /// </param>
        public MarketDepthSourceInfo(int id, string desc)
        {
            this.id = id;
            this.desc = desc;
        }

        /// <summary>
        /// Adds MarketDepthTypeInfo for this source.
        /// </summary>
        /// <param name="typeInfo">
        /// info about type related to this source
        /// </param>
        public virtual void AddTypeInfo(MarketDepthTypeInfo typeInfo)
        {
            // Duplicates are not checked; IsTypeSupported only needs to find one match.
            types.Add(typeInfo);
        }

        /// <summary>
        /// Returns Id of this source.
        /// </summary>
        public virtual int Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Returns Description of this source.
        /// </summary>
        public virtual string Desc
        {
            get
            {
                return desc;
            }
        }

        /// <summary>
        /// Returns MarketDepthTypeInfo array for all types related to this source
        /// </summary>
        public virtual MarketDepthTypeInfo[] MarketDepthTypeInfos
        {
            get
            {
                // Returns a copy, so changing the array does not change this source.
                return types.ToArray();
            }
        }

        /// <summary>
        /// Adds MarketDepthFilterInfo for this source.
        /// </summary>
        public virtual void AddFilterInfo(MarketDepthFilterInfo filterInfo)
        {
            filters.Add(filterInfo);
        }

        /// <summary>
        /// Returns array of all filter info
        /// </summary>
        public virtual MarketDepthFilterInfo[] MarketDepthFilterInfos
        {
            get
            {
                return filters.ToArray();
            }
        }

        /// <summary>
        /// Returns true if filterId is supported
        /// </summary>
        public virtual bool IsFilterSupported(int filterId)
        {
            if (filters != null)
            {
                foreach (MarketDepthFilterInfo filterInfo in filters)
                {
                    if (filterInfo.Id == filterId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns default filter id.
        /// </summary>
        public virtual int DefaultFilter
        {
            get
            {
                if (filters != null && filters.Count > 0)
                {
                    return filters[0].Id;
                }
                // Returns -1 when no filter has been added.
                return -1;
            }
        }

        /// <summary>
        /// Returns true if type with given id is supported by this source.
        /// </summary>
        public virtual bool IsTypeSupported(int typeId)
        {
            foreach (MarketDepthTypeInfo typeInfo in types)
            {
                if (typeInfo.Id == typeId)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Two sources are equal when id, description and the set of type ids match; type order,
        /// duplicate types and filters are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is MarketDepthSourceInfo)
            {
                MarketDepthSourceInfo mdsInfo = (MarketDepthSourceInfo)obj;
                if (id == mdsInfo.id && string.Equals(desc, mdsInfo.desc))
                {
                    HashSet<int?> typeIdsSet = new HashSet<int?>();
                    foreach (MarketDepthTypeInfo typeInfo in types)
                    {
                        typeIdsSet.Add(typeInfo.Id);
                    }
                    HashSet<int?> mdsTypeIdsSet = new HashSet<int?>();
                    foreach (MarketDepthTypeInfo mdsTypeInfo in mdsInfo.types)
                    {
                        mdsTypeIdsSet.Add(mdsTypeInfo.Id);
                    }
                    return typeIdsSet.SetEquals(mdsTypeIdsSet);
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes on id only, which stays consistent with Equals because equal sources always
            // have equal ids.
            return id;
        }

        private int id;
        private string desc;

        private List<MarketDepthTypeInfo> types = new List<MarketDepthTypeInfo>();
        private List<MarketDepthFilterInfo> filters = new List<MarketDepthFilterInfo>();
    }
}
