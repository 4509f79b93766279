/*
 * Describes a unit through a code, a name and a type, plus an optional map from type strings to
 * child units that override the code for that type. GetUnit and the Unit property resolve a code
 * from the children, falling back to the unit's own code. Clone copies the child map recursively.
 * Equals compares the three strings and the child maps entry by entry, while GetHashCode adds only
 * the child count. CompareTo orders units by type alone.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.dallezo.jmafkit.marketcenter
{

    using Logger = RenviRio.Logger;
    using LoggerFactory = RenviRio.LoggerFactory;

    public class UnitInfo : IComparable<UnitInfo>
    {
        private string code;
        private string name;
        private string type;
        /// <summary>
        /// The setter stores the given map without copying it, so later changes by the caller show
        /// through here.
        /// </summary>
        private IDictionary<string, UnitInfo> typeUnits = new Dictionary<string, UnitInfo>();
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(UnitInfo));

        /// <summary>
        /// With empty strings instead of nulls, Default is true and the string comparisons in
        /// ShallowEquals and CompareTo have a value to work on.
        /// </summary>
        public UnitInfo()
        {
            code = "";
            name = "";
            type = "";
        }

        public UnitInfo(string code, string name, string type)
        {
            this.code = code;
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// Each child is cloned in turn. If there are no children, the clone keeps its own new
        /// empty map instead of sharing this one.
        /// </summary>
        public virtual UnitInfo Clone()
        {
            UnitInfo unitInfo = new UnitInfo(code, name, type);
            if (typeUnits.Count > 0)
            {
                IDictionary<string, UnitInfo> map = new Dictionary<string, UnitInfo>(typeUnits.Count);
                foreach (KeyValuePair<string, UnitInfo> entry in typeUnits)
                {
                    map[entry.Key] = entry.Value.Clone();
                }
                unitInfo.TypeUnits = map;
            }
            return unitInfo;
        }

        public virtual string Code
        {
            get
            {
                return code;
            }
        }

        public virtual string Name
        {
            get
            {
                return name;
            }
        }

        public virtual string Type
        {
            get
            {
                return type;
            }
        }

        public virtual void ClearTypes()
        {
            typeUnits.Clear();
        }

        public virtual UnitInfo AddTypeUnit(string type, UnitInfo unit)
        {
            // Replaces any existing child of the same type and returns the unit that was stored.
            return typeUnits[type] = unit;
        }

        public virtual bool HasTypeUnits()
        {
            return typeUnits.Count > 0;
        }

        public virtual IDictionary<string, UnitInfo> TypeUnits
        {
            get
            {
                return typeUnits;
            }
            set
            {
                this.typeUnits = value;
            }
        }

        public virtual UnitInfo GetTypeUnit(string key)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown type, unlike
            // GetUnit, which falls back to this unit's own code.
            return typeUnits[key];
        }

        public virtual bool Default
        {
            get
            {
                // A unit with an empty code but at least one child is not Default.
                return string.IsNullOrEmpty(code) && !HasTypeUnits();
            }
        }

        public virtual bool DefaultCode
        {
            get
            { // it is used to check if code is null during equals
                return string.IsNullOrEmpty(code);
            }
        }

        public virtual UnitInfo MergeGlobal(bool useGlobalValues)
        {
            // The argument is ignored. The copy keeps the three strings but has no children.
            return new UnitInfo(code, name, type);
        }

        public virtual string Unit
        {
            get
            {
                // For children A → code "x" and B → code "y", the result is "{x:A,y:B,}". The
                // trailing comma is kept, and the order follows the dictionary's enumeration.
                if (HasTypeUnits())
                {
                    StringBuilder sb = new StringBuilder("{");
                    foreach (KeyValuePair<string, UnitInfo> typeUnit in typeUnits)
                    {
                        UnitInfo unitInfo = typeUnit.Value;
                        sb.Append(unitInfo.Code);
                        sb.Append(":");
                        sb.Append(typeUnit.Key);
                        sb.Append(",");
                    }
                    sb.Append("}");
                    return sb.ToString();
                }
                return code;
            }
        }

        public virtual string GetUnit(string type)
        {
            UnitInfo unitInfo;
            // Returns this unit's own code when the type has no child or maps to null.
            if (!typeUnits.TryGetValue(type, out unitInfo) || unitInfo == null)
            {
                return code;
            }
            return unitInfo.Code;
        }

        public override string ToString()
        {
            // When there are children, this appends Dictionary's own ToString, which gives the
            // map's type name rather than its entries.
            return code + (typeUnits.Count == 0 ? ("") : (typeUnits.ToString()));
        }

        public virtual int CompareTo(UnitInfo o)
        {
            if (o == null)
            {
                return 1;
            }
            // Only type is compared, so units that differ only in code or name compare as 0. Any
            // unit sorts after null.
            return type.CompareTo(o.type);
        }

        /// <summary>
        /// The child map adds only its entry count, so units that compare equal hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            const int prime = 31;
            int result = 1;
            // Each null field contributes 0 to the hash.
            result = prime * result + ((code == null) ? 0 : code.GetHashCode());
            result = prime * result + ((name == null) ? 0 : name.GetHashCode());
            result = prime * result + ((type == null) ? 0 : type.GetHashCode());
            result = prime * result + ((typeUnits != null) ? typeUnits.Count : 0);
            return result;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            // The exact runtime types must match, so an instance of a subclass never equals a
            // plain UnitInfo.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            UnitInfo other = (UnitInfo)obj;
            if (code == null)
            {
                if (other.code != null)
                {
                    return false;
                }
            }
            else if (!code.Equals(other.code))
            {
                return false;
            }
            if (name == null)
            {
                if (other.name != null)
                {
                    return false;
                }
            }
            else if (!name.Equals(other.name))
            {
                return false;
            }
            if (type == null)
            {
                if (other.type != null)
                {
                    return false;
                }
            }
            else if (!type.Equals(other.type))
            {
                return false;
            }
            // Child maps are compared by their keys and child units.
            if (!SameTypeUnits(typeUnits, other.typeUnits))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two null maps, or the same map, count as equal, and one null map against a non-null one
        /// does not. Otherwise the counts must match and each key must lead to an equal child,
        /// which recurses through Equals.
        /// </summary>
        private static bool SameTypeUnits(IDictionary<string, UnitInfo> a, IDictionary<string, UnitInfo> b)
        {
            if (a == b)
            {
                return true;
            }
            if (a == null || b == null || a.Count != b.Count)
            {
                return false;
            }
            foreach (KeyValuePair<string, UnitInfo> entry in a)
            {
                UnitInfo value;
                if (!b.TryGetValue(entry.Key, out value) || !object.Equals(entry.Value, value))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual bool ShallowEquals(UnitInfo unitInfo)
        {
            // Ignores the child maps.
            return ( (this.code.Equals(unitInfo.code)) && (this.name.Equals(unitInfo.name)) && (this.type.Equals(unitInfo.type)) );
        }

        public virtual bool MyEquals(UnitInfo unitInfo)
        {
            return this.Equals((object)unitInfo);
        }

    }
}
