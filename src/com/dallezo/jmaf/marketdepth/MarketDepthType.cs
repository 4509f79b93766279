using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{

    /// <summary>
    /// Built either from a server type info, with a source and a custom name, or from fixed fields
    /// and a display key, for the predefined types in MarketDepthTypes.
    /// </summary>
    public class MarketDepthType
    {
        private class SourceTypeNameMapping
        {
            internal int sourceId;
            internal int typeId;
            internal string name;

            internal SourceTypeNameMapping(int sourceId, int typeId, string name)
            {
                this.sourceId = sourceId;
                this.typeId = typeId;
                this.name = name;
            }
        }

        internal MarketDepthTypeInfo typeInfo;
        private int mySourceId;
        private int myType;
        private string myDisplayKey;
        private string customTypeName;
        private List<MarketDepthField> myFields;
        private List<MarketDepthField> myDefaultFields;
        private List<MarketDepthView> myViews;
        private List<MarketDepthGroupingType> myGroupingTypes;
        /// <summary>
        /// Static and never filled in here, so customTypeName stays null unless mappings are added.
        /// </summary>
        private static List<SourceTypeNameMapping> sourceTypeNameMappings = new List<SourceTypeNameMapping>();


        /// <summary>
        /// Constructs new instance of MarketDepthType.
        /// </summary>
        /// <param name="typeInfo">
        /// MarketDepthTypeInfo for this type.
        /// </param>
        public MarketDepthType(MarketDepthTypeInfo typeInfo)
        {
            // Types built from a type info always use field set 1 and have no views or grouping
            // types.
            this.typeInfo = typeInfo;
            mySourceId = typeInfo.DepthSourceInfo.Id;
            myType = typeInfo.Id;
            myDisplayKey = "";
            myFields = MarketDepthFieldSets.GetFields(1);
            myDefaultFields = MarketDepthFieldSets.GetDefaultFields(1);

            foreach (SourceTypeNameMapping stm in sourceTypeNameMappings)
            {
                if (stm.sourceId == mySourceId && stm.typeId == myType)
                {
                    // The loop does not stop at the first match, so the last mapping that matches
                    // wins.
                    customTypeName = stm.name;
                }
            }
        }

        /// <summary>
        /// Constructs new instance of MarketDepthType.
        /// </summary>
        /// <param name="type">
        /// Id of this type.
        /// </param>
        /// <param name="displeyKey">
        /// resource key for type desription.
        /// </param>
        /// <param name="fields">
        /// List of MarketDepthFields to be shown.
        /// </param>
        /// <param name="defaultFields">
        /// List of MarketDepthFields to be shown initially to user.
        /// </param>
        /// <param name="views">
        /// List of MarketDepthView if type supports different views.
        /// </param>
        /// <param name="groupingTypes">
        /// List of MarketDepthGroupingType if type supports different grouping types.
        /// </param>
        public MarketDepthType(int type, string displeyKey, List<MarketDepthField> fields, List<MarketDepthField> defaultFields, List<MarketDepthView> views
            , List<MarketDepthGroupingType> groupingTypes)
        {
            myType = type;
            myDisplayKey = displeyKey;
            myFields = fields;
            myDefaultFields = defaultFields;
            myViews = views;
            myGroupingTypes = groupingTypes;
        }

        /// <summary>
        /// Returns type of this type.
        /// </summary>
        public virtual int Type
        {
            get
            {
                return myType;
            }

            set
            {
                myType = value;
            }
        }

        /// <summary>
        /// Returns localized description of this type.
        /// </summary>
        public virtual string DisplayValue
        {
            get
            {
                if (typeInfo != null)
                {
                    // When no mapping matched, customTypeName is null and the type info's own
                    // description is shown.
                    return SourceDesc + " - " + (customTypeName ?? typeInfo.Desc);
                }
                if (myDisplayKey == null)
                {
                    // A null key gives a string of blanks instead of null.
                    return "          ";
                }
                return myDisplayKey;
            }
        }

        /// <summary>
        /// Returns description of source for this type.
        /// </summary>
        public virtual string SourceDesc
        {
            get
            {
                if (typeInfo == null)
                {
                    return null;
                }
                return typeInfo.DepthSourceInfo.Desc;
            }
        }

        /// <summary>
        /// The undefined grouping type and types without groupings always give null, so callers use
        /// the type's own fields.
        /// </summary>
        private MarketDepthGroupingType GetGroupingType(int groupingType)
        {
            if (groupingType != MarketDepthTypes.GTYPE_UNDEFINED.Type && myGroupingTypes != null)
            {
                foreach (MarketDepthGroupingType gType in myGroupingTypes)
                {
                    if (gType.Type == groupingType)
                    {
                        return gType;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns fields list for given view and grouping type.
        /// </summary>
        /// <param name="view">view</param>
        /// <param name="groupingType">grouping type</param>
        /// <returns>fields list</returns>
        public virtual IList<MarketDepthField> GetFields(int view, int groupingType)
        {
            // The view parameter is not used; only the grouping type can change the fields.
            MarketDepthGroupingType gType = GetGroupingType(groupingType);
            // A grouping type with a null or empty field list also uses the type's own fields; for
            // example GTYPE_ORDER has null fields and GTYPE_BROKER has set 5.
            if (gType != null && gType.Fields != null && gType.Fields.Count > 0)
            {
                return gType.Fields;
            }
            return myFields;
        }

        /// <summary>
        /// Returns default fields list for given view and grouping type.
        /// </summary>
        /// <param name="view">view</param>
        /// <param name="groupingType">grouping type</param>
        /// <returns>default fields list</returns>
        public virtual IList<MarketDepthField> GetDefaultFields(int view, int groupingType)
        {
            MarketDepthGroupingType gType = GetGroupingType(groupingType);
            if (gType != null && gType.DefaultFields != null && gType.DefaultFields.Count > 0)
            {
                return gType.DefaultFields;
            }
            return myDefaultFields;
        }

        /// <summary>
        /// Returns list of supported views for this type.
        /// </summary>
        public virtual IList<MarketDepthView> Views
        {
            get
            {
                return myViews;
            }
        }

        /// <summary>
        /// Returns true if this type supports differenet views.
        /// </summary>
        /// <returns>true or false depending on if this type supports multiple views</returns>
        public virtual bool HasViews()
        {
            // True whenever a list exists, even an empty one.
            return (myViews != null);
        }

        /// <summary>
        /// Returns list of supported grouping for this type.
        /// </summary>
        public virtual IList<MarketDepthGroupingType> GroupingTypes
        {
            get
            {
                return myGroupingTypes;
            }
        }

        /// <summary>
        /// Returns true if this type supports differenet grouping types.
        /// </summary>
        /// <returns>true or false depending on if this type supports multiple grouping types</returns>
        public virtual bool HasGroupingTypes()
        {
            return (myGroupingTypes != null);
        }

        public override string ToString()
        {
            return DisplayValue;
        }

        public virtual int SourceId
        {
            get
            {
                return mySourceId;
            }
        }

        /// <summary>
        /// Make a copy of this type.
        /// </summary>
        public virtual MarketDepthType Clone()
        {
            if (typeInfo != null)
            {
                return new MarketDepthType(typeInfo);
            }
            return new MarketDepthType(myType, myDisplayKey, myFields, myDefaultFields, myViews, myGroupingTypes);
        }

        public virtual bool ClientAggregate
        {
            get
            {
                return typeInfo != null && typeInfo.ClientAggregate;
            }
        }
    }
}
