using System;


namespace com.dallezo.jmaf.marketdepth
{
    /// <summary>
    /// Represents MarketDepth type info.
    /// </summary>
    public class MarketDepthTypeInfo
    {

        /// <summary>
        /// Constructs new instance of MarketDepthTypeInfo.
        /// </summary>
        /// <param name="depthSourceInfo">
        /// MarketDepthSourceInfo which return this type.
        /// </param>
        /// <param name="id">
        /// id of market depth type
        /// </param>
        /// <param name="desc">
        /// user friendly description of type
        /// </param>
        /// <param name="isDefault">
        /// true if this is default type for corresponding source.
        /// </param>
        public MarketDepthTypeInfo(MarketDepthSourceInfo depthSourceInfo, int id, string desc, bool isDefault)
        {
            // The source is kept, so MarketDepthType can read its id and description through this
            // type.
            this.depthSourceInfo = depthSourceInfo;
            this.id = id;
            this.desc = desc;
            this.isDefault = isDefault;
        }

        /// <summary>
        /// Returns MarketDepthSourceInfo of this Type.
        /// </summary>
        public virtual MarketDepthSourceInfo DepthSourceInfo
        {
            get
            {
                return depthSourceInfo;
            }
        }

        /// <summary>
        /// Returns Id of this type.
        /// </summary>
        public virtual int Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Returns Description of this type.
        /// </summary>
        public virtual string Desc
        {
            get
            {
                return desc;
            }
            internal set
            {
                desc = value;
            }
        }

        /// <summary>
        /// Returns true if this is default type.
        /// </summary>
        public virtual bool Default
        {
            get
            {
                return isDefault;
            }
        }

        /// <summary>
        /// Returns true if support of market depth data aggregation on client side is required.
        /// </summary>
        public virtual bool ClientAggregate
        {
            get
            {
                return isClientAggregate;
            }
            // Only MarketDepthType.ClientAggregate reads this, and only for types built from a
            // type info.
            set
            {
                this.isClientAggregate = value;
            }
        }

        private MarketDepthSourceInfo depthSourceInfo;
        private int id;
        private string desc;
        private bool isDefault;
        private bool isClientAggregate;
    }
}
