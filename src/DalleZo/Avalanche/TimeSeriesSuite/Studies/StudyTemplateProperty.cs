/*
 * Defines the serializable property descriptors of a study template (enum, int, double, single
 * field, and a data source with fields), along with their value wrappers, typed collections and
 * plot definitions. Each descriptor's InitFrom copies defaults, and ranges where it has them, from
 * another descriptor of the same concrete type, and does nothing when that source is ReadOnly.
 * StudyTemplateField wraps one descriptor so a mixed list can be XML-serialized with one element
 * per concrete type, and implicit conversions build it from each property class. The two
 * collections serialize their contents as one object array.
 */
using System;
using System.Drawing;
using DalleZo.Serialization.CleanXml;
using DalleZo.Utility;
namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
    [Serializable]
    public abstract class StudyTemplateProperty
    {
        public string Name;
        /// <summary>
        /// Excluded from binary serialization, so a property read back that way has ReadOnly false.
        /// </summary>
        [NonSerialized]
        [CleanXmlSerializable]
        public bool ReadOnly;
        /// <summary>
        /// The other property must be of the same concrete type, or the cast in each override
        /// throws InvalidCastException. The ReadOnly flag checked is the source's, not this one's.
        /// </summary>
        public abstract void InitFrom(StudyTemplateProperty other);
    }

    [Serializable]
    public class EnumProperty : StudyTemplateProperty
    {
        public EnumValue DefaultValue;
        public static implicit operator StudyTemplateField(EnumProperty p)
        {
            return new StudyTemplateField(p);
        }

        public override void InitFrom(StudyTemplateProperty other)
        {
            if (!other.ReadOnly)
            {
                EnumProperty enumProp = (EnumProperty)other;
                DefaultValue = enumProp.DefaultValue;
            }
        }
    }

    /// <summary>
    /// This is kind of dumb, the Name and Value are backwards.  It's just easier to destructure.
    /// </summary>
    [Serializable]
    public class EnumValue : StudyTemplatePropertyValue
    {
        public string Name; //The name of the enum type
        public string Value; //The value of the enum instance
        public EnumValue() { }
        public EnumValue(string enumName, string enumValue)
        {
            Name = enumName;
            Value = enumValue;
        }
        public override string ToString()
        {
            // Uppercases with the invariant culture, so a value of "fast" prints as "FAST"; a null
            // Value throws here and in Equals and GetHashCode.
            return Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        }
        public override bool Equals(object obj)
        {
            EnumValue e = obj as EnumValue;
            if (e == null)
            {
                return false;
            }
            // The enum type name must match exactly, but the value matches ignoring case, so
            // ("T","fast") equals ("T","Fast").
            return Name == e.Name && Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == e.Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        }
        public override int GetHashCode()
        {
            // The value is uppercased before hashing, so values that Equals treats as equal also
            // get the same hash code.
            return Name.GetHashCode() + Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture).GetHashCode();
        }
    }
    [Serializable]
    public class IntProperty : StudyTemplateProperty
    {
        public IntValue DefaultValue;
        /// <summary>
        /// The defaults span the full int range, so a property with no limits set accepts any int.
        /// </summary>
        public int MinimumValue = int.MinValue;
        public int MaximumValue = int.MaxValue;
        /// <summary>
        /// OptionalField lets streams written before this field existed deserialize, leaving
        /// NonEnterable false.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public bool NonEnterable = false;
        public static implicit operator StudyTemplateField(IntProperty p)
        {
            return new StudyTemplateField(p);
        }

        public override void InitFrom(StudyTemplateProperty other)
        {
            if (!other.ReadOnly)
            {
                IntProperty intProp = (IntProperty)other;
                DefaultValue = intProp.DefaultValue;
                MinimumValue = intProp.MinimumValue;
                MaximumValue = intProp.MaximumValue;
                NonEnterable = intProp.NonEnterable;
            }
        }
    }
    [Serializable]
    public class IntValue : StudyTemplatePropertyValue
    {
        public int Value;
        public IntValue() { }
        public IntValue(int val)
        {
            Value = val;
        }
    }
    [Serializable]
    public class DoubleValue : StudyTemplatePropertyValue
    {
        public double Value;
        public DoubleValue() { }
        public DoubleValue(double val)
        {
            Value = val;
        }
    }
    [Serializable]
    public class DoubleProperty : StudyTemplateProperty
    {
        public DoubleValue DefaultValue;
        public double MinimumValue = double.MinValue;
        public double MaximumValue = double.MaxValue;
        public static implicit operator StudyTemplateField(DoubleProperty p)
        {
            return new StudyTemplateField(p);
        }

        public override void InitFrom(StudyTemplateProperty other)
        {
            if (!other.ReadOnly)
            {
                DoubleProperty doubleProp = (DoubleProperty)other;
                DefaultValue = doubleProp.DefaultValue;
                MinimumValue = doubleProp.MinimumValue;
                MaximumValue = doubleProp.MaximumValue;
            }
        }
    }
    [Serializable]
    public class DataSourceAndFieldsProperty : StudyTemplateProperty
    {
        public SymbolName DefaultValue;
        public FieldsCollection Fields = new FieldsCollection();
        public static implicit operator StudyTemplateField(DataSourceAndFieldsProperty p)
        {
            return new StudyTemplateField(p);
        }

        public override void InitFrom(StudyTemplateProperty other)
        {
            if (!other.ReadOnly)
            {
                DataSourceAndFieldsProperty dsfp = (DataSourceAndFieldsProperty)other;
                DefaultValue = dsfp.DefaultValue;
                // Fields are matched by position, not name. The loop runs over this collection's
                // count, so if the source has fewer fields the indexer throws
                // ArgumentOutOfRangeException.
                for (int i = 0; i < Fields.Count; i++)
                {
                    Fields[i].InitFrom(dsfp.Fields[i]);
                }
            }
        }
    }
    [Serializable]
    public class FieldProperty : StudyTemplateProperty
    {
        public string DefaultValue;
        public FieldProperty() { }
        public FieldProperty(string name, string defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }

        public override void InitFrom(StudyTemplateProperty other)
        {
            if (!other.ReadOnly)
            {
                FieldProperty field = (FieldProperty)other;
                DefaultValue = field.DefaultValue;
            }
        }
    }
    /// <summary>
    /// Stores the whole list as one object array under the key "Data" and restores it with
    /// AddRange. A derived class needs its own (info, context) constructor that forwards here, as
    /// both collections below have. Restoring through InnerList skips CollectionBase's insert
    /// hooks.
    /// </summary>
    public abstract class MyCollectionBase : System.Collections.CollectionBase, System.Runtime.Serialization.ISerializable
    {
        public MyCollectionBase() { }
        protected MyCollectionBase(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            InnerList.AddRange((object[])info.GetValue("Data", typeof(object)));
        }

        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("Data", InnerList.ToArray());
        }
    }
    [Serializable]
    public class FieldsCollection : MyCollectionBase
    {
        public FieldsCollection() { }
        public FieldsCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public void Add(FieldProperty f)
        {
            List.Add(f);
        }
        public FieldProperty this[int index]
        {
            get
            {
                return (FieldProperty)List[index];
            }
        }
        /// <summary>
        /// Linear, case-sensitive search that returns the first field with that name, or null when
        /// there is none.
        /// </summary>
        public FieldProperty this[string name]
        {
            get
            {
                foreach (FieldProperty field in List)
                {
                    if (field.Name == name)
                    {
                        return field;
                    }
                }
                return null;
            }
        }
    }
    [Serializable]
    public struct StudyTemplateField
    {
        /// <summary>
        /// XmlSerializer accepts only these four concrete types in Value; a FieldProperty placed
        /// here has no element mapping.
        /// </summary>
        [System.Xml.Serialization.XmlElement(typeof(IntProperty))]
        [System.Xml.Serialization.XmlElement(typeof(DoubleProperty))]
        [System.Xml.Serialization.XmlElement(typeof(DataSourceAndFieldsProperty))]
        [System.Xml.Serialization.XmlElement(typeof(EnumProperty))]
        public StudyTemplateProperty Value;
        public StudyTemplateField(IntProperty fld) { Value = fld; }
        public StudyTemplateField(DoubleProperty fld) { Value = fld; }
        public StudyTemplateField(DataSourceAndFieldsProperty fld) { Value = fld; }
        public StudyTemplateField(EnumProperty fld) { Value = fld; }
        /// <summary>
        /// Builds an empty field whose Value is null, whatever argument is passed.
        /// </summary>
        public StudyTemplateField(object dummy) { Value = null; }
    }
    [Serializable]
    public class StudyTemplateFields : MyCollectionBase
    {
        public StudyTemplateFields() { }
        public StudyTemplateFields(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public void Add(StudyTemplateField f)
        {
            List.Add(f);
        }
        public StudyTemplateField this[int index]
        {
            get
            {
                return (StudyTemplateField)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
        /// <summary>
        /// Returns default(StudyTemplateField), with a null Value, when no name matches. Any entry
        /// with a null Value makes the loop throw NullReferenceException when it reaches that
        /// entry.
        /// </summary>
        public StudyTemplateField this[string name]
        {
            get
            {
                foreach (StudyTemplateField field in List)
                {
                    StudyTemplateProperty prop = field.Value;
                    if (prop.Name == name)
                    {
                        return field;
                    }
                }
                return default(StudyTemplateField);
            }
        }
    }
    [Serializable]
    public class PlotDefinition
    {
        public PlotType PlotType;
        public string Expression;
        /// <summary>
        /// Color is left out of XML and goes through ColorAsARGB instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Drawing.Color Color;
        public string Name;
        public PlotDefinition() { }
        public PlotDefinition(string name, string expression, PlotType t, System.Drawing.Color color)
        {
            // Only this constructor uppercases the name, using the current culture; the copy
            // constructor keeps the name as given, and the parameterless one leaves it null.
            Name = name.ToUpper();
            PlotType = t;
            Expression = expression;
            Color = color;
        }
        public PlotDefinition(PlotDefinition other)
        {
            Name = other.Name;
            PlotType = other.PlotType;
            Expression = other.Expression;
            Color = other.Color;
        }
        /// <summary>
        /// Packs alpha, red, green and blue into one int, so opaque red (255,255,0,0) is stored as
        /// 0xFFFF0000, which is -65536. FromArgb gives back an unnamed colour, so a named colour
        /// does not compare equal to its restored value after a round trip.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public int ColorAsARGB
        {
            get
            {
                return Color.ToArgb();
            }
            set
            {
                Color = System.Drawing.Color.FromArgb(value);
            }
        }
    }
}
